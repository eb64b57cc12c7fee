// Stand-in for TextMesh Pro (TMPro): texts, dropdowns and input fields hold their values; nothing is rendered.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : Graphic
    {
        public string text = "";
    }

    public class TMP_Dropdown : UIBehaviour
    {
        public List<OptionData> options = new List<OptionData>();
        /// <summary>
        /// A plain field, so assigning it fires nothing; TMP_Dropdown's value setter raises
        /// onValueChanged.
        /// </summary>
        public int value;
        public DropdownEvent onValueChanged = new DropdownEvent();

        public class OptionData
        {
            public string text;
        }

        [Serializable] public class DropdownEvent : UnityEvent<int> { }
    }

    public class TMP_InputField : UIBehaviour
    {
        public string text = "";
        public SubmitEvent onEndEdit = new SubmitEvent();

        [Serializable] public class SubmitEvent : UnityEvent<string> { }
    }
}
