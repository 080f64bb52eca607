/*
 * Shows a modal message box from a Resources prefab, with a title and a preset set of uGUI
 * buttons, and reports the pressed button through an optional callback. Show switches off every
 * NGUI UICamera, instantiates the prefab into the static goBox and has SetUpButtons clone a
 * template button once per label. Each button calls the callback, then Close, which switches the
 * cameras back on and destroys the box. Start adds an EventSystem when the scene lacks one, so the
 * buttons can receive clicks.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using UnityEngine.EventSystems;
namespace Gokit
{
    public class GoMessageBox:MonoBehaviour
    {
        public enum ButtonType
        {
            OK,         //1 button
            OKCancel,   //2
            YesNo,      //2
            YesNoCancel,//3
            RetryCancel,//2
            AbortRetryIgnore,//3
        }

        /// <summary>
        /// Passed to the callback; each button built in SetUpButtons reports the value that has its
        /// own name.
        /// </summary>
        public enum ClickResult
        {
            Yes,
            No,
            OK,
            Cancel,
            Abort,
            Retry,
            Ignore,
        }

        public Text Title;
        public GameObject BaseButton;
        /// <summary>
        /// The box opened by Show; IsShow tests it, and Hide destroys and clears it.
        /// </summary>
        private static GoMessageBox goBox=null;
        /// <summary>
        /// Buttons are added under the template's parent in the order written, each after the
        /// previous one. Every handler calls the callback before Close, so the callback runs while
        /// the box still exists. A null callback just closes the box.
        /// </summary>
        private void SetUpButtons(ButtonType option,string title,Action<ClickResult> callback)
        {
            Title.text = title;
            switch (option)
            {
                case ButtonType.OK:
                    CreateButton(BaseButton, "OK", ()=>{
                        if (callback != null)
                        {
                            callback(ClickResult.OK);
                        }
                        Close();
                    });
                    break;
                case ButtonType.OKCancel:
                    CreateButton(BaseButton, "OK", () => {
                        if (callback != null)
                        {
                            callback(ClickResult.OK);
                        }
                        Close();
                    });
                    CreateButton(BaseButton,"Cancel", () => {
                        if (callback != null)
                        {
                            callback(ClickResult.Cancel);
                        }
                        Close();
                    });
                    break;
                case ButtonType.YesNo:
                    CreateButton(BaseButton, "Yes", () => {
                        if (callback != null)
                        {
                            callback(ClickResult.Yes);
                        }
                        Close();
                    });
                    CreateButton(BaseButton, "No", () => {
                        if (callback != null)
                        {
                            callback(ClickResult.No);
                        }
                        Close();
                    });
                    break;
                case ButtonType.YesNoCancel:
                    CreateButton(BaseButton,"Yes", () => {
                        if (callback != null)
                        {
                            callback(ClickResult.Yes);
                        }
                        Close();
                    });
                    CreateButton(BaseButton, "No", () => {
                        if (callback != null)
                        {
                            callback(ClickResult.No);
                        }
                        Close();
                    });
                    CreateButton(BaseButton,"Cancel", () => {
                        if (callback != null)
                        {
                            callback(ClickResult.Cancel);
                        }
                        Close();
                    });
                    break;
                case ButtonType.RetryCancel:
                    CreateButton(BaseButton, "Retry", () => {
                        if (callback != null)
                        {
                            callback(ClickResult.Retry);
                        }
                        Close();
                    });
                    CreateButton(BaseButton,"Cancel", () => {
                        if (callback != null)
                        {
                            callback(ClickResult.Cancel);
                        }
                        Close();
                    });
                    break;
                case ButtonType.AbortRetryIgnore:
                    CreateButton(BaseButton, "Abort", () => {
                        if (callback != null)
                        {
                            callback(ClickResult.Abort);
                        }
                        Close();
                    });
                    CreateButton(BaseButton, "Retry", () => {
                        if (callback != null)
                        {
                            callback(ClickResult.Retry);
                        }
                        Close();
                    });
                    CreateButton(BaseButton,"Ignore", () => {
                        if (callback != null)
                        {
                            callback(ClickResult.Ignore);
                        }
                        Close();
                    });
                    break;
                // Only a value cast from outside the enum gets here; the box then has no buttons,
                // so no click closes it.
                default:
                    Debug.LogError("Not Define Option:"+option);
                    break;
            }
        }
        /// <summary>
        /// The template is deactivated so that only its clones show. A null template creates
        /// nothing, which leaves the box without buttons.
        /// </summary>
        private void CreateButton(GameObject buttonToClone,string label ,UnityAction target)
        {
            if (buttonToClone == null)
            {
                return;
            }
            buttonToClone.SetActive(false);

            var goButton = UnityEngine.Object.Instantiate(buttonToClone);
            goButton.SetActive(true);
            goButton.name = "Button ("+label+")";

            // Passing false keeps the template's local position, rotation and scale, so the clone
            // lays out like the template inside the same parent.
            goButton.transform.SetParent(buttonToClone.transform.parent,false);

            //設定Label
            var buttonLabel = goButton.GetComponentInChildren<Text>();
            // The first Text on the clone or its children gets the label, so the prefab button
            // needs one.
            buttonLabel.text = label;

            //設定註冊事件
            var button = goButton.GetComponent<Button>();
            button.onClick.AddListener(target);
        }

        /// <summary>
        ///暫時關掉NGUI事件，避免背後的panel 有任何輸入動作 
        /// </summary>
        public static void ActiveEvent_NGUI(bool active)
        {
            // Show passes false, and Close and Hide pass true, so NGUI input behind the box stays
            // off only while the box is open.
            foreach (UICamera uiCamera in UnityEngine.Object.FindObjectsOfType(typeof(UICamera)))
            {
                uiCamera.enabled = active;
            }
        }
        public void Close()
        {
            ActiveEvent_NGUI(true);
            UnityEngine.Object.Destroy(this.gameObject);
        }

        /// <summary>
        /// Start runs after Show has built the buttons. Standalone and touch modules are both added
        /// so that mouse and touch clicks reach them.
        /// </summary>
        private void Start()
        {
            var eventSystem = UnityEngine.EventSystems.EventSystem.current;
            if (!eventSystem)
            {
                var goEventSystem = new GameObject();
                goEventSystem.name = "EventSystem";
                goEventSystem.AddComponent<EventSystem>();
                goEventSystem.AddComponent<StandaloneInputModule>();
                goEventSystem.AddComponent<TouchInputModule>();
            }
        }

        /// <summary>
        /// Restores NGUI input even when no box is open; clearing goBox makes IsShow report false
        /// at once.
        /// </summary>
        public static void Hide()
        {
            ActiveEvent_NGUI(true);
            if (goBox!=null)
            {
                UnityEngine.Object.Destroy(goBox.gameObject);
                goBox = null;
            }
        }

        public static bool IsShow
        {
            get
            {
                return (goBox!=null);
            }
        }

        /// <summary>
        /// While a box is open, a call only hides it and returns without opening the new one, so
        /// two calls in a row toggle the box. goBox is set before SetUpButtons, so IsShow is
        /// already true while the buttons are built.
        /// </summary>
        public static void Show(ButtonType type,string title, Action<ClickResult> callback=null)
        {
            if (IsShow == true)
            {
                Hide();
                return ;
            }
            ActiveEvent_NGUI(false);
            var objMsgBox = Resources.Load("GoMessageBox") as GameObject;
            goBox = UnityEngine.Object.Instantiate(objMsgBox).GetComponent<GoMessageBox>();
            goBox.transform.name = "GoMessageBox";
            
            goBox.SetUpButtons(type, title, callback);
        }
    }
}
