/*
 * A two-button dialog component and a process-wide manager that instantiates alert and dialog
 * prefabs and tracks the open ones by name. The manager refuses a second dialog whose name is
 * already registered and returns null. Pressing either button runs that button's callback, then
 * raises onDialogClose so the manager drops the name, and then closes the Screen.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    [RequireComponent(typeof(Screen))]
    public class Dialog : MonoBehaviour
    {
        /// <summary>
        /// The manager subscribes to this event in addDialog and unsubscribes from it when the
        /// event fires.
        /// </summary>
        public delegate void dialogClose(Dialog dialog);
        public event dialogClose onDialogClose;

        public delegate void button1Press();
        public button1Press onButton1Press;

        public delegate void button2Press();
        public button2Press onButton2Press;

        public tk2dUIItem button1;
        public GameObject button1TextObject;
        private ITextComponent button1Text;
        public tk2dUIItem button2;
        public GameObject button2TextObject;
        private ITextComponent button2Text;
        public GameObject messageTextObject;
        private ITextComponent messageText;

        /// <summary>
        /// This is the dialog's key in the manager's dictionary, and only Construct sets it.
        /// </summary>
        public string dialogName { get; private set; }

        private Screen screen;

        void Start()
        {
            screen = GetComponent<Screen>();
            button1.OnClick += press1;
            button2.OnClick += press2;
        }

        /// <summary>
        /// Clearing the delegates releases references to the handlers and objects that other code
        /// attached.
        /// </summary>
        void OnDestroy()
        {
            onDialogClose = null;
            onButton1Press = null;
            onButton2Press = null;

            button1 = null;
            button2 = null;
            button1TextObject = null;
            button2TextObject = null;
            messageTextObject = null;
        }

        #region Contruct
        /// <summary>
        /// The text components are fetched here rather than in Start, so the manager can call this
        /// right after Instantiate, before Start has run.
        /// </summary>
        public void Construct(string name, string message, string button1Text, string button2Text)
        {
            this.button1Text = (ITextComponent)button1TextObject.GetComponent(typeof(ITextComponent));
            this.button2Text = (ITextComponent)button2TextObject.GetComponent(typeof(ITextComponent));
            messageText = (ITextComponent)messageTextObject.GetComponent(typeof(ITextComponent));

            messageText.text = message;
            this.button1Text.text = button1Text;
            this.button2Text.text = button2Text;
            dialogName = name;
        }
        #endregion

        /// <summary>
        /// The callback runs before onDialogClose, so the name is still registered at that moment.
        /// A callback that opens another dialog with the same name is therefore refused and gets
        /// null.
        /// </summary>
        private void press1()
        {
            if (onButton1Press != null)
                onButton1Press();

            if (onDialogClose != null)
                onDialogClose(this);

            screen.Close();
        }

        private void press2()
        {
            if (onButton2Press != null)
                onButton2Press();

            if (onDialogClose != null)
                onDialogClose(this);

            screen.Close();
        }

        private void Update()
        {
        }
    }


    public class DialogManager
    {
        /// <summary>
        /// An eagerly created single instance, returned by sharedManager.
        /// </summary>
        private static readonly DialogManager instance = new DialogManager();
        public static readonly string EXIT_DIALOG_NAME = "EXIT_DIALOG";
        public static readonly string PURCHASE_ALERT = "PURCHASE_ALERT";

        private DialogManager()
        { }

        public static DialogManager sharedManager()
        {
            return instance;
        }

        /// <summary>
        /// Maps each name to its open dialog. An entry is removed only through onDialogClose, which
        /// fires on a button press.
        /// </summary>
        private Dictionary<string, Dialog> dialogsDictonary = new Dictionary<string, Dialog>();

        public bool isDialogDisplayed(string name)
        {
            return dialogsDictonary.ContainsKey(name);
        }
        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so both display methods check
        /// isDialogDisplayed first.
        /// </summary>
        private void addDialog(string name, Dialog dialog)
        {
            dialogsDictonary.Add(name, dialog);
            dialog.onDialogClose += onDialogClose;
        }

        /// <summary>
        /// Loads the "Alert" prefab and passes button1Text as both button labels.
        /// </summary>
        public Dialog displayAlert(string name, string message, string button1Text, string resourceTag)
        {
            if (isDialogDisplayed(name))
            {
                LogManager.sharedManager.LogWarnning("only one Dialog by the same name can be displayed");
                return null;
            }
            var dialogPrefab = ResourceManager.sharedManager.LoadPrefab("Alert", resourceTag);
            GameObject popupObj = GameObject.Instantiate(dialogPrefab) as GameObject;
            Dialog popup = popupObj.GetComponent<Dialog>();
            popup.Construct(name, message, button1Text, button1Text);
            addDialog(name, popup);
            return popup;
        }

        /// <summary>
        /// When shouldDisableTopScreen is set, the popup's Screen is marked as not the top screen
        /// before the dialog is configured.
        /// </summary>
        public Dialog displayDialog(string name, string message, string button1Text, string button2Text, string resourceTag, bool shouldDisableTopScreen = false)
        {
            if (isDialogDisplayed(name))
            {
                LogManager.sharedManager.LogWarnning("only one Dialog by the same name can be displayed");
                return null;
            }

            var dialogPrefab = ResourceManager.sharedManager.LoadPrefab("Dialog", resourceTag);
            GameObject popupObj = GameObject.Instantiate(dialogPrefab) as GameObject;
            if(shouldDisableTopScreen)
            {
                
                var popupScreenController = popupObj.GetComponent<Screen>();
                popupScreenController.isTopScreen = false;
            }
            

            Dialog popup = popupObj.GetComponent<Dialog>();
            popup.Construct(name, message, button1Text, button2Text);
            addDialog(name, popup);
            
            return popup;
        }

        /// <summary>
        /// Unsubscribes first and then removes the entry by dialogName, which frees the name for
        /// the next display call.
        /// </summary>
        private void onDialogClose(Dialog dialog)
        {
            dialog.onDialogClose -= onDialogClose;
            dialogsDictonary.Remove(dialog.dialogName);
        }
    }
}
