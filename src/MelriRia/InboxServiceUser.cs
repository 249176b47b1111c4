/*
 * Builds the inbox screen from an InboxService: one display object per message, stacked vertically
 * and scrollable once they outnumber messagesInScreen. Setup clears old displays, moves its
 * subscriptions from any previous service to the new one, fills the list and reports an
 * INBOX_OPENED analytics event with gift, discount and Facebook-gift counts and the opening
 * placement. Claim and close clicks on a display are sent to the service; success, or a BAD_ACTION
 * failure, fades the display out, removes it after a short delay and re-stacks the rest. The back
 * button and the close button both close the Screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    /// <summary>
    /// Awake fetches this Screen with GetComponent, and the close handler uses it.
    /// </summary>
    [RequireComponent(typeof(Screen))]
    public class InboxServiceUser : MonoBehaviour, IBackButtonListener
    {
        private InboxService _inboxService;

        public GameObject messageDisplayPrefab;

        public GameObject machineMessageDisplayPrefab;

        public GameObject messageContainer;

        public GameObject closeButton;

        public tk2dUIScrollableArea scrollableArea;

        public GameObject noMessagesObject;

        /// <summary>
        /// Its inboxMask is hidden when the list is scrolled near its end and shown otherwise.
        /// </summary>
        public ScrollBar scrollBar;
        [SerializeField]
        private Texture2D m_FBAvater;
        [SerializeField]
        private float messageOffset = 100;

        [SerializeField]
        private int messagesInScreen = 4;

        [SerializeField]
        private float bottomOffset = 110;

        Screen _screen;

        /// <summary>
        /// Live displays in stacking order; a removed display stays here until its fade delay ends.
        /// </summary>
        List<InboxMessageDisplay> displays = new List<InboxMessageDisplay>();
        public enum INBOX_OPEN_CONTEXT
        {
            SETTINGS, LOBBY, PROMOTION
        }

        public void onBackButtonPress()
        {
            CloseButtonComponent_OnClick();
        }

        void Awake()
        {
            _screen = GetComponent<Screen>();

            tk2dUIItem button = closeButton.GetComponent<tk2dUIItem>();

            button.OnClick += CloseButtonComponent_OnClick;

            scrollableArea.OnScroll += ScrollableArea_OnScroll;
        }

        void ScrollableArea_OnScroll(tk2dUIScrollableArea obj)
        {
            GameObject content = obj.contentContainer;


            GameObject mask = scrollBar.inboxMask;

            if (mask != null)
            {
                // Content left below the visible area: content 800, visible 400 and scrolled 320
                // leave 80, under the default 110, so the mask hides.
                if (obj.ContentLength - obj.VisibleAreaLength - content.transform.localPosition.y < bottomOffset)
                {
                    mask.SetActive(false);
                }

                else
                {
                    mask.SetActive(true);
                }
            }
        }

        void CloseButtonComponent_OnClick()
        {
            _screen.Close();
        }

        public void Setup(InboxService inboxService, INBOX_OPEN_CONTEXT placement)
        {
            // RemoveMessage defers the real removal, so the old displays are still in displays
            // while the new messages are added and stacked after them.
            RemoveAllMessages();
            if (_inboxService != null)
            {
                // Unsubscribing keeps the previous service from adding or removing displays on
                // this screen after a switch.
                _inboxService.onMessageAdded -= _inboxService_onMessageAdded;
                _inboxService.onMessageRemoved -= _inboxService_onMessageRemoved;
            }
            _inboxService = inboxService;
            PopulateMessages();

            _inboxService.onMessageAdded += _inboxService_onMessageAdded;
            _inboxService.onMessageRemoved += _inboxService_onMessageRemoved;
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("gifts", _inboxService.getNumberOfGifts().ToString());
            param.Add("discounts", _inboxService.getNumberOfDiscounts().ToString());
            param.Add("fb_gifts", _inboxService.getNumberOfFBGifts().ToString());
            param.Add("placement", placement.ToString());
            AnalyticsManager.sharedManager().reportEventWithStandardParameters("INBOX_OPENED", param);
        }

        void _inboxService_onMessageRemoved(InboxMessage message)
        {
            // Matched by id; a message with no display is ignored.
            InboxMessageDisplay display = displays.Find(x => x.id == message.id);
            if (display != null)
            {
                RemoveMessage(display);
            }
        }

        void _inboxService_onMessageAdded(InboxMessage message)
        {
            AddMessage(message);
            ArrangeMessages();
        }

        void AddMessage(InboxMessage message)
        {
            GameObject instance;
            switch (message.type)
            {
                // Messages of type open_machine get the machine prefab; every other type gets the
                // general one.
                case "open_machine":
                    instance = Instantiate(machineMessageDisplayPrefab) as GameObject;
                    break;
                default:
                    instance = Instantiate(messageDisplayPrefab) as GameObject;
                    break;
            }

            // The position is set later by ArrangeMessages, relative to this container.
            instance.transform.parent = messageContainer.transform;

            InboxMessageDisplay display = instance.GetComponent<InboxMessageDisplay>();

            display.DisplayMessage(message);

            display.onClaim += MessageDisplay_onClaim;

            display.onClose += MessageDisplay_onClose;

            display.onLoadImageFailed += onLoadImageFailed;

            displays.Add(display);

            noMessagesObject.SetActive(false);
        }

        /// <summary>
        /// Only fb_gift displays get a fallback image when their own image fails to load.
        /// </summary>
        private void onLoadImageFailed(InboxMessageDisplay message)
        {
            if (message.type == "fb_gift")
            {
                message.loadImage(m_FBAvater);
            }
        }

        void PopulateMessages()
        {
            foreach (InboxMessage message in _inboxService.messages)
            {
                AddMessage(message);
            }


            ArrangeMessages();
        }

        void RemoveMessage(InboxMessageDisplay messageDisplay)
        {
            if (messageDisplay != null && messageDisplay.gameObject != null)
            {

                // Handlers are detached before the fade, so a click during it sends no second
                // request.
                messageDisplay.onClaim -= MessageDisplay_onClaim;
                messageDisplay.onClose -= MessageDisplay_onClose;
                float fadeTime = 0.2f;

                Tools.fadeOutRecursively(messageDisplay.transform, fadeTime, 0f);

                // Waits 0.1 s past the 0.2 s fade, then drops the display from the list, destroys
                // it and re-stacks; the empty-state object returns when nothing is left.
                StartCoroutine(delayRoutine(fadeTime + 0.1f, () =>
                {
                    displays.Remove(messageDisplay);
                    Destroy(messageDisplay.gameObject);

                    if (displays.Count == 0)
                    {
                        noMessagesObject.SetActive(true);
                    }

                    ArrangeMessages();
                }));
            }
        }

        private IEnumerator delayRoutine(float delay, Action onComplete)
        {
            yield return new WaitForSeconds(delay);

            onComplete.Invoke();
        }

        void RemoveAllMessages()
        {
            if (displays == null)
            {
                return;
            }

            // RemoveMessage changes displays only after its delay, so this loop does not modify
            // the list it walks.
            foreach (InboxMessageDisplay display in displays)
            {
                RemoveMessage(display);
            }
        }

        void MessageDisplay_onClose(InboxMessageDisplay obj)
        {
            ServerSendRequest(obj, InboxService.REQUEST_TYPE.DELETE);
        }

        void MessageDisplay_onClaim(InboxMessageDisplay obj)
        {
            ServerSendRequest(obj, InboxService.REQUEST_TYPE.CLAIM);
        }

        void ServerSendRequest(InboxMessageDisplay obj, InboxService.REQUEST_TYPE type)
        {
            // The message is looked up again by id in the service; if it is gone, nothing is sent.
            InboxMessage disoledMessage = _inboxService.getMessageByID(obj.id);

            if (disoledMessage != null)
            {
                _inboxService.SendRequest(disoledMessage, () => { RemoveMessage(obj); },
                    (InboxService.CLAIM_FAILURE_STATES CLAIM_FAILURE_STATE, string reason) =>
                    {
                        // BAD_ACTION shows the server's reason and removes the display; any other
                        // failure shows a connection alert and keeps the display on screen.
                        if (CLAIM_FAILURE_STATE == InboxService.CLAIM_FAILURE_STATES.BAD_ACTION)
                        {
                            DialogManager.sharedManager().displayAlert("Bad Action", reason, "OK", string.Empty);
                            RemoveMessage(obj);
                        }

                        else
                        {
                            DialogManager.sharedManager().displayAlert("Inbox Error",
                                "Could not complete your action, please check your internet connection", "OK",
                                string.Empty);
                        }
                    },
                    type);
            }
        }

        void ArrangeMessages()
        {
            for (int i = 0; i < displays.Count; i++)
            {
                Vector3 delta = new Vector3(0.0f, -messageOffset, 0.0f);

                // Each display sits messageOffset below the one before: with the default 100, the
                // third is at y = -200.
                displays[i].transform.localPosition = delta * i;
            }

            if (displays.Count > messagesInScreen)
            {
                scrollBar.gameObject.SetActive(true);

                scrollableArea.enabled = true;
                // Content length is count times offset, so six displays give 600.
                scrollableArea.ContentLength = messageOffset * displays.Count;
            }

            else
            {
                GameObject content = scrollableArea.contentContainer;
                // With scrolling off, the content goes back to its unscrolled position.
                content.transform.localPosition = new Vector3(0, 0, 0);
                scrollableArea.enabled = false;


                scrollBar.gameObject.SetActive(false);
            }
        }

        void OnDestroy()
        {
            // Setup may never have run, leaving no service to unsubscribe from.
            if (_inboxService == null)
            {
                return;
            }

            _inboxService.onMessageAdded -= _inboxService_onMessageAdded;
            _inboxService.onMessageRemoved -= _inboxService_onMessageRemoved;
        }
    }
}
