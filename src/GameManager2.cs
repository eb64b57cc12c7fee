using FishNet;
using FishNet.Connection;
using FishNet.Managing.Scened;
using FishNet.Object;
using FishNet.Object.Synchronizing;
using Pixelplacement;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameManager2 : NetworkBehaviour
{
    static GameManager2 instance;

    public GameObject boardPlane;
    public GameObject propertiesGameObjectContainer;
    public GameObject diceTemplate;

    public static GameObject BoardPlane;
    public static GameObject PropertiesGameObjectsContainer;
    public static GameObject DiceTemplate;

    public readonly SyncVar<int> currentPlayerServerId = new SyncVar<int>(-1);
    public readonly SyncVar<int> lastDiceRollAmount = new SyncVar<int>(0);
    
    public static Action<List<Player2>> OnGameStarted;

    /// <summary>
    /// Whether or not the server is waiting for the player with current server id to roll the dice
    /// </summary>
    bool _isWaitingForDice;
    /// <summary>
    /// Time when dice was last rolled
    /// </summary>
    float _lastDiceTime;

    /// <summary>
    /// Whether or not we are currently waiting for the clients dice decision
    /// </summary>
    bool _isWaitingForDiceTurnDecide;

    /// <summary>
    /// Used for storing the current player waiting for the dice turn decide
    /// </summary>
    Player2 _currPlayerWaitingForDiceTurnDecide;

    GameObject dice1;
    Rigidbody dice1rb;
    GameObject dice2;
    Rigidbody dice2rb;

    /// <summary>
    /// The player associated with the current server id
    /// </summary>
    Player2 _currPlayer;
    /// <summary>
    /// Does the camera follow the current game players piece
    /// </summary>
    bool _cameraFollowPlayer;

    /// <summary>
    /// Whether or not the server is currently waiting for the player to purchase or put the property up for auction
    /// NOTE: That this happens right after communication ends on the client, server needs to know when both of these occur before continuing
    /// </summary>
    bool _isWaitingForPurchaseOrAuction;

    int _doublesRolledInARow;
    bool _currentPlayerRollsAgain;

    /// <summary>
    /// A list storing the offsets of each individual spawn for each player, spawns them in a sort of square or 6x6
    /// Server Id / Index corresponds with the spawn offset in this list
    /// </summary>
    List<Vector3> spawnOffsets = new List<Vector3>()
    {
        new Vector3(0, 0, 0),
        new Vector3(2, 0, 0),
        new Vector3(0, 0, 2),
        new Vector3(4, 0, 0),
        new Vector3(0, 0, 4),
        new Vector3(2, 0, 4),
        new Vector3(4, 0, 2),
        new Vector3(4, 0, 4)
    };

    List<int> _amountOwedTaxes = new List<int>
    {
        200,
        100
    };

    public override void Awake()
    {
        base.Awake();
        instance = this;
        
        BoardPlane = boardPlane;
        PropertiesGameObjectsContainer = propertiesGameObjectContainer;
        DiceTemplate = diceTemplate;

        NetworkedLocalUIEvents.HandleRollEvent += HandleWantPlayerRollServer;
        NetworkedLocalUIEvents.HandleForceRollEvent += HandleForcePlayerRoll;
        NetworkedLocalUIEvents.HandleEndTurnEvent += HandleEndTurn;
    }

    void OnDestroy()
    {
        NetworkedLocalUIEvents.HandleRollEvent -= HandleWantPlayerRollServer;
        NetworkedLocalUIEvents.HandleForceRollEvent -= HandleForcePlayerRoll;
        NetworkedLocalUIEvents.HandleEndTurnEvent -= HandleEndTurn;
    }

    IEnumerator TempStartAfterSec(float sec)
    {
        yield return new WaitForSeconds(sec);
        
        InitGame();
    }

    public static void StartGameTEMP()
    {
        instance.StartCoroutine(instance.TempStartAfterSec(1.5f));
    }

    /// <summary>
    /// Return the player that is associated with the current server id, used for server only methods / controls
    /// </summary>
    /// <returns></returns>
    public static Player2 GetCurrentPlayer()
    {
        return PlayerManager2.GetPlayerFromServerId(instance.currentPlayerServerId.Value);
    }

    
    public static int GetLastDiceRollAmount()
    {
        return instance.lastDiceRollAmount.Value;
    }

    // --- Initialization and de-initialization functions

    void InvokeOnGameStarted()
    {
        List<Player2> vals = new List<Player2>();
        foreach(Player2 p in PlayerManager2.GetPlayers())
        {
            vals.Add(p);
        }

        InvokeOnGameStartedObservers(vals);
    }

    [ObserversRpc]
    void InvokeOnGameStartedObservers(List<Player2> Players)
    {
        OnGameStarted?.Invoke(Players);
    }

    void InitGame()
    {
        GameObject diceHolder = GameObject.Find("Dice");

        dice1 = diceHolder.transform.GetChild(0).gameObject;
        dice1rb = dice1.GetComponent<Rigidbody>();
        dice2 = diceHolder.transform.GetChild(1).gameObject;
        dice2rb = dice2.GetComponent<Rigidbody>();

        int spawnOffsetIndex = -1;
        // Get the initial game position (beginning spot)
        Vector3 initialGoSpot = GameManager2.PropertiesGameObjectsContainer.transform.GetChild(0).transform.position;
        foreach(Player2 p in PlayerManager2.GetPlayers())
        {
            spawnOffsetIndex++;
            p.piece.Value.transform.position = initialGoSpot + spawnOffsets[spawnOffsetIndex];
        }

        InvokeOnGameStarted();

        InitNewCurrentTurnPlayer();
    }

    void InitNewCurrentTurnPlayer()
    {
        // Get the old player id
        int oldId = currentPlayerServerId.Value;

        int newId;

        bool wasRollAgain = false;
        if(_currentPlayerRollsAgain)
        {
            newId = currentPlayerServerId.Value;
            wasRollAgain = true;
        }
        else
        {
            newId = currentPlayerServerId.Value + 1;

            if (newId > PlayerManager2.GetPlayers().Count - 1)
            {
                newId = 0;
            }
        }

        currentPlayerServerId.Value = newId;
        _currPlayer = PlayerManager2.GetPlayerFromServerId(newId);

        if(_currPlayer.bankrupt.Value == true)
        {
            _currentPlayerRollsAgain = false;
            InitNewCurrentTurnPlayer();
            return;
        }

        _currentPlayerRollsAgain = false;
        if (!wasRollAgain)
        {
            _doublesRolledInARow = 0;
        }

        DeInitOldTurnPlayer(oldId);

        NetworkedLocalUIEvents.InvokeSpawnPopupEventAllPlayers("It is now " + _currPlayer.steamDisplayName.Value + "'s turn!", 3);

        StartCoroutine(InitTurnRoll());
    }

    IEnumerator InitTurnRoll()
    {
        InitRollCam(1);

        yield return new WaitForSeconds(1.5f);

        InvokeWantPlayerRoll(_currPlayer.Owner);
        Debug.Log("INVOKED PLYER ROLL FROM SERVER");
    }

    void UpdateTurnCamera()
    {
        if (!_cameraFollowPlayer) return;

        Vector3 desiredCameraPosition = _currPlayer.piece.Value.transform.position + GameManager2Constants._cameraOffsetFromPiece;
        Quaternion desiredCameraRotation = Quaternion.LookRotation(-(desiredCameraPosition - _currPlayer.piece.Value.transform.position));

        Camera.main.transform.position = Vector3.Lerp(Camera.main.transform.position, desiredCameraPosition, Time.deltaTime * 10);
        Camera.main.transform.rotation = Quaternion.Lerp(Camera.main.transform.rotation, desiredCameraRotation, 10 * Time.deltaTime);
    }

    void InitRollCam(float length)
    {
        Vector3 cameraPosition = BoardPlane.transform.position + GameManager2Constants._rollCameraOffsetFromBoard;
        Quaternion cameraRotation = Quaternion.LookRotation(-(cameraPosition - BoardPlane.transform.position));

        Pixelplacement.Tween.Position(Camera.main.transform, cameraPosition, length);
        Pixelplacement.Tween.Rotation(Camera.main.transform, cameraRotation, length);
    }

    void DeInitOldTurnPlayer(int oldPlayerId)
    {

    }

    // --- Communication between client/server methods

    /// <summary>
    /// Called only on the server, tell the client (conn) that they should roll the dice, pass off control to them
    /// </summary>
    /// <param name="conn"></param>
    void InvokeWantPlayerRoll(NetworkConnection conn)
    {
        instance.InvokeWantPlayerRollClient(conn);
    }

    [TargetRpc]
    void InvokeWantPlayerRollClient(NetworkConnection conn)
    {
        NetworkedLocalUIEvents.InvokeEnableRollEvent(conn);
    }

    /// <summary>
    /// This is from the GameManager class itself, it's called when any player tells the server they want to roll the dice
    /// </summary>
    public static void HandleWantPlayerRoll(float rollButtonHeldForce)
    {
        instance.HandleWantPlayerRollServer(rollButtonHeldForce);
    }

    [ServerRpc(RequireOwnership = false)]
    void HandleWantPlayerRollServer(float rollButtonHeldForce)
    {
        RollDice(rollButtonHeldForce);
    }

    public void HandleForcePlayerRoll(int amnt)
    {
        HandleForcePlayerRollServer(amnt);
    }

    [ServerRpc(RequireOwnership = false)]
    public void HandleForcePlayerRollServer(int amnt)
    {
        ResolveRolledDice(amnt);
    }

    void RollDice(float rollButtonHeldForce)
    {
        _lastDiceTime = Time.time;
        _isWaitingForDice = true;

        dice1.GetComponent<Dice>().Roll(new Vector2(3, 0), rollButtonHeldForce);
        dice2.GetComponent<Dice>().Roll(new Vector2(0, 3), rollButtonHeldForce);
    }

    void ResolveRolledDice(int fnum = -1)
    {
        Debug.Log("RESOLVING ROLLED DICE!");

        int sum;
        bool isDouble;
        bool isSnakeEyes;

        if (fnum == -1)
        {
            int oneSpots = dice1.GetComponent<Dice>().GetTopSideNumber();
            int twoSpots = dice2.GetComponent<Dice>().GetTopSideNumber();

            sum = oneSpots + twoSpots;
            isDouble = oneSpots == twoSpots;
            isSnakeEyes = (isDouble && oneSpots == 1);
        }
        else
        {
            sum = fnum;
            isDouble = fnum % 2 == 0;
            isSnakeEyes = fnum == 2;
        }

        Debug.Log("Got " + sum + " Spots from dice!");
        
        lastDiceRollAmount.Value = sum;

        if(isDouble)
        {
            _doublesRolledInARow += 1;

            if(_doublesRolledInARow == 3)
            {
                NetworkedLocalUIEvents.InvokeSpawnPopupEventAllPlayers(GetCurrentPlayer().steamDisplayName.Value + " hit max doubles! Jail nigga!", 3);
            }
            else
            {
                string doubleName = "doubles";
                if(isSnakeEyes)
                {
                    doubleName = "snake eyes! 1000 dollars for a nigga";
                    EconomyManager2.AddMoney(GetCurrentPlayer(), 1000);
                }

                NetworkedLocalUIEvents.InvokeSpawnPopupEventAllPlayers(GetCurrentPlayer().steamDisplayName.Value + " hit " + doubleName + "!" , 3);

                _currentPlayerRollsAgain = true;
            }
        }

        // Start camera movement / tracking, the player next scenario
        _cameraFollowPlayer = true;

        MovePlayer(sum);
    }

    void MovePlayer(int spots)
    {
        StartCoroutine(MovePlayerEnumerator(spots));
    }

    /// <summary>
    /// Numerator responsible for the player movement on the server and tells all clients to move this player
    /// </summary>
    /// <param name="spots"></param>
    /// <returns></returns>
    IEnumerator MovePlayerEnumerator(int spots)
    {
        Player2 player = GetCurrentPlayer();
        bool didPassGo = false;

        for(int i = 0; i < spots; i++)
        {
            int oldSpot = player.currentSpot.Value;

            int newSpot = oldSpot + 1;
            if (newSpot >= 40)
            {
                newSpot = 0;
                didPassGo = true;
            }

            player.currentSpot.Value = newSpot;

            // Is this spot oldSpot the spot before a corner
            // Spaces 0, 10, 20. 30 are corners. 0 is GO!
            if(oldSpot == 0 || oldSpot % 10 == 0)
            {
                // If so, turn first

                Vector3 desiredModelPosition = PropertiesGameObjectsContainer.transform.GetChild(newSpot).position;
                desiredModelPosition.y = player.piece.Value.transform.position.y;
                Quaternion desiredModelRotation = Quaternion.LookRotation(-(player.piece.Value.transform.position - desiredModelPosition));
                desiredModelRotation = Quaternion.RotateTowards(player.piece.Value.transform.rotation, desiredModelRotation, 90f);

                Tween.Rotation(player.piece.Value.transform, desiredModelRotation, 0.5f);

                yield return new WaitForSeconds(0.5f);
            }

            Vector3 desiredModelPosition2 = PropertiesGameObjectsContainer.transform.GetChild(newSpot).position;

            Tween.Position(player.piece.Value.transform, desiredModelPosition2, 0.3f);

            yield return new WaitForSeconds(0.3f);
        }

        // Wait for player to get moved, give UI time to open
        yield return new WaitForSeconds(0.8f);

        EvaluateLandedSpot(player.currentSpot.Value, didPassGo);

        // Stop camera movement / tracking, the player next scenario
        _cameraFollowPlayer = false;
    }

    void EvaluateLandedSpot(int spot, bool didPassGo)
    {
        // This is just a blank property, used primarily for accessing variables
        Property noImplOnSpot = PropertiesGameObjectsContainer.transform.GetChild(spot).gameObject.GetComponent<Property>();

        if (didPassGo)
        {
            NetworkedLocalUIEvents.InvokeSpawnPopupEventAllPlayers(GetCurrentPlayer().steamDisplayName.Value + " passed go and received $200!", 2);
            EconomyManager2.AddMoney(GetCurrentPlayer(), 200);
        }

        bool doWait = PreformPropertyAction(noImplOnSpot, spot);
        if (doWait == true)
        {
            _isWaitingForPurchaseOrAuction = true;
            return;
        }

        // Do we wait for animation / communication from the client before ending communitation on the server?
        NetworkedLocalUIEvents.InvokeWaitForEndTurnEvent(GetCurrentPlayer().Owner);
        Debug.Log("Invoked wait for end turn event");
    }

    /// <summary>
    /// Can be called multiple times, it will either invoke a card so the user can purchase or get taxed / sent to gotojail, etc....
    /// </summary>
    /// <returns>Returns a boolean if we should wait for the users communication before ending the server</returns>
    bool PreformPropertyAction(Property property, int spot)
    {
        bool returnVal = false;

        switch (property.propertyType)
        {
            case "Go":
            case "Jail":
            case "GoToJail":
            case "FreeParking":
            case "Chance":
            case "CommunityChest":
                break;
            case "Tax":
                {
                    int taxNumber = int.Parse(property.transform.name[property.transform.name.Length - 1].ToString());

                    int taxAmount = _amountOwedTaxes[taxNumber];

                    NetworkedLocalUIEvents.InvokeSpawnPopupEventAllPlayers(property.displayName + " - " + GetCurrentPlayer().steamDisplayName.Value + " owes $" + taxAmount, 2);

                    EconomyManager2.AttemptMakePurchase(GetCurrentPlayer(), taxAmount);
                }
                break;
            default:
                {
                    returnVal = true;

                    // Gray out the card if the player owns it
                    if (property.ownerServerId.Value == GetCurrentPlayer().serverId.Value)
                    {
                        returnVal = false;
                    }

                    NetworkedLocalUIEvents.InvokeEnablePropertyCardFromPropertySpot(GetCurrentPlayer().Owner, spot);
                    break;
                }
        }

        return returnVal;
    }

    /// <summary>
    /// Server method for transfering the owner of the property to the current player, called when they purchase a property
    /// </summary>
    public static void HandlePropertyPurchased(Property property)
    {
        instance.HandlePropertyPurchasedServer(property);
    }

    [ServerRpc(RequireOwnership = false)]
    void HandlePropertyPurchasedServer(Property property)
    {
        if(_isWaitingForPurchaseOrAuction)
        {
            _isWaitingForPurchaseOrAuction = false;
        }
        
        NetworkedLocalUIEvents.InvokeWaitForEndTurnEvent(GetCurrentPlayer().Owner);
        Debug.Log("Invoked wait for end turn event");
    }

    public static void HandleOwedPurchaseMade(Player2 player)
    {
        instance.HandleOwedPurchaseMadeServer(player);
    }

    [ServerRpc(RequireOwnership = false)]
    void HandleOwedPurchaseMadeServer(Player2 player)
    {
        if (_isWaitingForPurchaseOrAuction)
        {
            _isWaitingForPurchaseOrAuction = false;
        }

        NetworkedLocalUIEvents.InvokeWaitForEndTurnEvent(GetCurrentPlayer().Owner);
        Debug.Log("Invoked wait for end turn event");
    }

    void HandleEndTurn()
    {
        InitNewCurrentTurnPlayer();
    }

    void Update()
    {
        if(_isWaitingForDice && Time.time > _lastDiceTime + 0.5f)
        {
            float v = dice1rb.velocity.magnitude;
            float v2 = dice2rb.velocity.magnitude;

            if (v <= 0f)
            {
                if (v2 <= 0f)
                {
                    _isWaitingForDice = false;
                    ResolveRolledDice(-1);
                }
            }
        }

        UpdateTurnCamera();
    }
}
