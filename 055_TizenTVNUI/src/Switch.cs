/*
 * A two-state toggle control that shows one image per state and plays a frame animation when the
 * state changes. Each constructor calls Initialize, which creates the image view, the frame
 * animation and the tap detector; UpdateAttributes and UpdateOnOff then work on these. OnUpdate
 * stores the incoming Attributes, and UpdateAttributes applies their FPS, state and still image. A
 * single tap flips the state through the CurrentState setter. Once the attributes hold a state,
 * each real change goes through UpdateOnOff, which swaps the image, replays the animation and then
 * raises StateChangeEvent.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.NUI
{
    [UIBuilderAttribute(""), Obsolete]
    public class Switch : Control
    {
        [Obsolete]
        public class Attributes : Control.Attributes
        {
            /// <summary>
            /// The last element is shown as the still image for the On state, and the whole array
            /// is loaded as the animation frames.
            /// </summary>
            public string[] OnImageArray = null;
            public string[] OffImageArray = null;
            /// <summary>
            /// When this is null, the animation keeps its current frame rate.
            /// </summary>
            public int? FPS = null;
            /// <summary>
            /// Null means no state has been set through the attributes yet, so the first assignment
            /// applies the state without animation or event.
            /// </summary>
            public OnOffStates? CurrentState = null;
            public Attributes()
            {
            }


            [Obsolete]
            public Attributes(Attributes attrs)
                : base(attrs)
            {
                // With null input, the four fields declared here stay null after the base copy.
                if (attrs == null)
                {
                    return;
                }

                FPS = attrs.FPS;
                // Array.Clone gives a new array holding the same strings, so replacing entries in
                // the source array later does not change this copy.
                OnImageArray = attrs.OnImageArray?.Clone() as string[];
                OffImageArray = attrs.OffImageArray?.Clone() as string[];

                CurrentState = attrs.CurrentState;
            }


            [Obsolete]
            public override Control.Attributes Clone()
            {
                return new Attributes(this);
            }
        }

        /// <summary>
        /// The state currently shown; it catches up with switchAttr.CurrentState in
        /// UpdateAttributes or UpdateOnOff.
        /// </summary>
        private OnOffStates currentState;

        private TapGestureDetector tapGestrueDector;
        #region Fileds

        private FrameAnimation frameAni = null;
        private ImageView imageView = null;
        private Attributes switchAttr = null;

        /// <summary>
        /// When false, the CurrentState setter and the tap handler both ignore state changes.
        /// </summary>
        private bool isEnable = true;

        /// <summary>
        /// Private backing event that the public StateChangeEvent accessors add to and remove from.
        /// </summary>
        private event SwitchEventHandler StateChangeHandler = null;

        #endregion //Fields

        #region Events structure

        public class SwitchEvent : EventArgs
        {
            public OnOffStates OnOffState;
        }

        public enum OnOffStates
        {
            OffState,
            OnState,
            /// <summary>
            /// Off and On are aliases with the same values as OffState and OnState, so either name
            /// compares equal.
            /// </summary>
            Off = OffState,
            On = OnState,
        }

        public delegate void SwitchEventHandler(object sender, SwitchEvent e);

        #endregion

        #region Public Interface

        [Obsolete]
        public Switch(Attributes attr = null)
            : base(attr, "Switch")
        {
            TNLog.I("Initalize Switch by Attributes!");
            Initialize();
        }

        [Obsolete]
        public Switch(string style)
            : base(style, "Switch")
        {
            TNLog.I("Initalize Switch by style!");
            Initialize();
        }

        [Obsolete]
        public OnOffStates CurrentState
        {
            get
            {
                return currentState;
            }

            set
            {
                TNLog.I("CurrentState is called!" + value.ToString());

                // While disabled, the assignment is dropped silently and the getter keeps
                // returning the old state.
                if (IsEnable)
                {
                    // Without attributes, the state is stored directly, with no image change,
                    // animation or event.
                    if (switchAttr == null)
                    {
                        currentState = value;
                    }
                    else if (!switchAttr.CurrentState.HasValue)
                    {
                        // On the first assignment, UpdateAttributes shows the last frame of the
                        // matching array, with no animation and no event.
                        switchAttr.CurrentState = value;
                        UpdateAttributes();
                    }
                    else
                    {
                        // If the value equals the current state, UpdateOnOff returns false and no
                        // event is raised, for example when On is assigned while already On.
                        switchAttr.CurrentState = value;
                        if (UpdateOnOff())
                        {
                            // The event arguments carry the new state, which also matches
                            // CurrentState on the sender.
                            StateChangeHandler?.Invoke(this, new SwitchEvent { OnOffState = currentState });
                        }
                    }
                }
            }
        }
        [Obsolete]
        public bool IsEnable
        {
            get
                {
                    return isEnable;
                }
            set
                {
                    isEnable = value;
                    // The disabled look is shown only through opacity, 0.4 versus fully opaque.
                    if (!isEnable)
                    {
                        Opacity = 0.4f;
                    }
                    else
                    {
                        Opacity = 1.0f;
                    }
                }
        }
        [Obsolete]
        public bool StateEnlargeEnable
        {
            get;
            set;
        }
        [Obsolete]
        public event SwitchEventHandler StateChangeEvent
        {
            add
            {
                StateChangeHandler += value;
            }

            remove
            {
                StateChangeHandler -= value;
            }
        }


        protected override void Dispose(DisposeTypes type)
        {
            // A repeated Dispose call returns here without touching the already released members.
            if (disposed)
            {
                return;
            }
            // Only explicit disposal releases the animation, the image view and the detector;
            // other dispose types pass straight to the base.
            if (type == DisposeTypes.Explicit)
            {
                frameAni.Stop(Animation.EndActions.Cancel);
                frameAni.Detach();
                frameAni = null;

                if (imageView != null)
                {
                    Remove(imageView);
                    imageView.Dispose();
                    imageView = null;
                }

                // The handler is unsubscribed before the detector is disposed, so no tap reaches
                // this disposed control.
                tapGestrueDector.Detected -= OnTapGestrueDetected;
                tapGestrueDector.Dispose();
                tapGestrueDector = null;
            }
            base.Dispose(type);
        }


        [Obsolete]
        protected override void OnUpdate(Control.Attributes attrs)
        {
            TNLog.I("OnUpdate!");

            // The as-cast yields null for attributes of another type, which turns UpdateAttributes
            // into a no-op and makes the setter store states directly.
            switchAttr = attrs as Attributes;
            UpdateAttributes();
        }

        [Obsolete]
        private void UpdateAttributes()
        {
            if (switchAttr == null)
            {
                return;
            }

            if (switchAttr.FPS.HasValue && switchAttr.FPS != frameAni.FPS)
            {
                frameAni.FPS = switchAttr.FPS.Value;
            }
            // This syncs the state from the attributes, but it plays no animation and raises no
            // event.
            if (switchAttr.CurrentState.HasValue && switchAttr.CurrentState != currentState)
            {
                currentState = switchAttr.CurrentState.Value;
            }
            // For example, with a five-frame OnImageArray and the On state, the image at index 4
            // is shown.
            if ((switchAttr.OnImageArray != null) && (switchAttr.OnImageArray.Length >= 1) && (currentState == OnOffStates.OnState))
            {
                imageView.SetImage(switchAttr.OnImageArray[switchAttr.OnImageArray.Length - 1]);
            }
            if ((switchAttr.OffImageArray != null) && (switchAttr.OffImageArray.Length >= 1) && (currentState == OnOffStates.OffState))
            {
                imageView.SetImage(switchAttr.OffImageArray[switchAttr.OffImageArray.Length - 1]);
            }
        }
        #endregion
        #region Private part

        [Obsolete]
        private void Initialize()
        {
            // The image view fills the whole control and is anchored at the top-left.
            imageView = new ImageView
            {
                WidthResizePolicy = ResizePolicyType.FillToParent,
                HeightResizePolicy = ResizePolicyType.FillToParent,
                ParentOrigin = ParentOrigin.TopLeft,
                PivotPoint = PivotPoint.TopLeft,
                PositionUsesPivotPoint = true,
            };
            this.Add(imageView);

            frameAni = new FrameAnimation();
            // With looping off, each state change plays the frames once.
            frameAni.Looping = false;
            frameAni.Attach(imageView);

            tapGestrueDector = new TapGestureDetector();
            tapGestrueDector.Attach(this);
            tapGestrueDector.Detected += OnTapGestrueDetected;
        }

        [Obsolete]
        private void OnTapGestrueDetected(object source, TapGestureDetector.DetectedEventArgs e)
        {
            TapGesture tap = e.TapGesture;
            // Only single taps toggle; multi-tap gestures are ignored.
            if (tap.NumberOfTaps == 1)
            {
                if (isEnable)
                {
                    // The toggle goes through the property, so the enable check, animation and
                    // event logic all apply.
                    CurrentState = (currentState == OnOffStates.OnState ? OnOffStates.OffState : OnOffStates.OnState);
                }
            }
        }

        [Obsolete]
        private void RunStateChange()
        {
            if (frameAni != null)
            {
                // Cancelling before Play restarts the animation from the beginning, even if a
                // previous run is still going.
                frameAni.Stop(Animation.EndActions.Cancel);
                frameAni.Play();
            }
        }

        [Obsolete]
        private bool UpdateOnOff()
        {
            TNLog.I(" [------enter into switch UpdateOnOff ------]" + currentState.ToString() + " -> " + switchAttr.CurrentState.ToString());
            // For example, with currentState Off and the attribute set to On, this stops the
            // animation, shows the last On frame, loads the On frames, replays them and returns
            // true, which lets the caller raise the event.
            if (switchAttr.CurrentState.HasValue && switchAttr.CurrentState.Value != currentState)
            {
                frameAni.Stop(Animation.EndActions.Cancel);
                currentState = switchAttr.CurrentState.Value;
                if (currentState == OnOffStates.OnState)
                {
                    imageView.SetImage(switchAttr.OnImageArray[switchAttr.OnImageArray.Length - 1]);
                    frameAni.ImageArray = switchAttr.OnImageArray;
                }
                else if (currentState == OnOffStates.OffState)
                {
                    imageView.SetImage(switchAttr.OffImageArray[switchAttr.OffImageArray.Length - 1]);
                    frameAni.ImageArray = switchAttr.OffImageArray;
                }
                RunStateChange();
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Builds a switch with default null attributes, so its state is stored directly until
        /// attributes arrive through OnUpdate.
        /// </summary>
        [Obsolete]
        private static Switch CreateInstance()
        {
            return new Switch();
        }

        #endregion
    }
}
