/*
 * Lets a UI object answer the device back button as if it were tapped. It joins the back-button
 * service's listeners when the view registers and leaves when it unregisters. On a press it can
 * send the object's analytics event and fire its Button's click handlers.
 */
using TabTale.Plugins.Ads;
using TabTale.Services;
using TabTale.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.Zenmenia
{
        public class GameBackButtonHandleView : GameView,
                                                IBackButtonListener
        {
                public bool                   handleFlurryEvent = true;
                public bool                   handleClickEvent  = true;

                #region

                [Inject]
                public BackButtonService backButtonService { get; set; }
		
		
                #endregion

                protected override void OnRegister ()
                {
                        base.OnRegister ();
                        SubscribeToBackButtonEvent ();
                }
                protected override void OnUnRegister ()
                {
                        UnSubscribeFromBackButtonEvent ();
                        base.OnUnRegister ();
                }
		
                public void SubscribeToBackButtonEvent ()
                {
                        backButtonService.AddListener (this);
                }
                public void UnSubscribeFromBackButtonEvent ()
                {
                        backButtonService.RemoveListener (this);
                }

                /// <summary>
                /// Both actions can run on one press; the result is true if at least one ran and
                /// false if neither did.
                /// </summary>
                public bool HandleBackButtonPress ()
                {
                        bool _returnValue = false;

                        if (handleFlurryEvent && GetComponent<GameButtonFlurryView> () != null) {
                                GetComponent<GameButtonFlurryView> ().SendFlurryData ();
                                _returnValue = true;
                        }
				
                        // GetPersistentEventCount counts only listeners assigned in the Inspector,
                        // so a Button wired purely from code is not clicked here. When the click
                        // does run, Invoke also calls any listeners added from code.
                        if (handleClickEvent && GetComponent<Button> () != null && GetComponent<Button> ().onClick.GetPersistentEventCount () > 0) {
                                GetComponent<Button> ().onClick.Invoke ();
                                _returnValue = true;
                        }

                        return _returnValue;
                }



		
        }
}
