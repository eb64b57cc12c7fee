using TMPro;
using UnityEngine;

public class MainMenuManager : MonoBehaviour
{
    static MainMenuManager instance;

    [SerializeField] TMP_Text playerListText;

    void Awake()
    {
        instance = this;
    }

    public static void AddSelfToList(BootstrapPlayer plr, string name)
    {
        BootstrapNetworkManager.AddBootstrapPlayer(plr);
        instance.playerListText.text += name + "\n";
    }
}
