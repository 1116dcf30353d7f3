/*
 * Hosts a row of vertical spin controls separated by delimiter text boxes, both taken from a
 * PickerPresetBase, and turns remote-control keys into focus moves and value steps.
 * InitializeComponent stores the preset, and CreatePicker has the preset build its arrays, checks
 * their sizes and subscribes to each spin's focus and value events. Every public property goes
 * through a BindableProperty when FluxApplication.IsUsingXaml is set and straight to a private
 * setter otherwise; both paths end in that setter, which pushes the value into the preset's spins
 * or delimiters. OnKeyEvent sends number keys to the focused spin, moves focus between visible
 * spins, and calls UpdateCurrentValue for Up and Down. Both focus changes and value changes are
 * reported through SpinControlEvent.
 */
#pragma warning disable 1591
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// Tracks which spin in pickerPreset.SpinArray has focus in currentSpinIndex. Subclasses supply
    /// the value logic through UpdateCurrentValue, SpinValueChangedEvent, UpdateDate and
    /// CurrentDateTime.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class PickerBase : Component
    {


        /// <summary>
        /// This and the other bindable property fields below stay null unless the application uses
        /// XAML. The public properties check the same flag before calling SetValue or GetValue, so
        /// they never touch a null field.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static readonly BindableProperty SpinPropertyProperty;

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static readonly BindableProperty SpinCurrentValuePropertyMapsProperty;

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static readonly BindableProperty DelimiterPropertyProperty;

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static readonly BindableProperty ThemeDelimiterColorChipProperty;

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static readonly BindableProperty AutoLaunchNumberKeyPadEnabledProperty;

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static readonly BindableProperty RootLayoutPaddingProperty;



        /// <summary>
        /// Every field is first set to null, so a non-XAML application returns early with all six
        /// left null rather than half created.
        /// </summary>
        static PickerBase()
        {
            SpinPropertyProperty = null;
            SpinCurrentValuePropertyMapsProperty = null;
            DelimiterPropertyProperty = null;
            ThemeDelimiterColorChipProperty = null;
            AutoLaunchNumberKeyPadEnabledProperty = null;
            RootLayoutPaddingProperty = null;

            if (!FluxApplication.IsUsingXaml)
                return;

            // Each propertyChanged callback passes the new value to the matching private setter,
            // so XAML bindings and direct assignment run the same validation and forwarding code.
            SpinPropertyProperty = BindableProperty.Create(nameof(SpinProperty), typeof(List<KeyValueOfProperty>), typeof(PickerBase), default(List<KeyValueOfProperty>),propertyChanged: SetSpinProperty);
            SpinCurrentValuePropertyMapsProperty = BindableProperty.Create(nameof(SpinCurrentValuePropertyMaps), typeof(List<KeyValueOfProperty>), typeof(PickerBase), default(List<KeyValueOfProperty>),propertyChanged: SetSpinCurrentValuePropertyMaps);
            DelimiterPropertyProperty = BindableProperty.Create(nameof(DelimiterProperty), typeof(List<KeyValueOfProperty>), typeof(PickerBase), default(List<KeyValueOfProperty>),propertyChanged: SetDelimiterProperty);
            // The defaultValueCreator reads the backing field, so the bindable default reflects
            // any value already pushed to the delimiters.
            ThemeDelimiterColorChipProperty = BindableProperty.Create(nameof(ThemeDelimiterColorChip), typeof(string), typeof(PickerBase), default(string),
                propertyChanged: SetThemeDelimiterColorChip, defaultValueCreator: GetThemeDelimiterColorChip);
            // Like the colour chip, the default is read from autoLaunchNumberKeyPadEnabled, which
            // starts as false.
            AutoLaunchNumberKeyPadEnabledProperty = BindableProperty.Create(nameof(AutoLaunchNumberKeyPadEnabled), typeof(bool), typeof(PickerBase),
                default(bool), propertyChanged: SetAutoLaunchNumberKeyPadEnabled, defaultValueCreator: GetAutoLaunchNumberKeyPadEnabled);
            RootLayoutPaddingProperty = BindableProperty.Create(nameof(RootLayoutPadding), typeof(Padding), typeof(PickerBase),
                default(Padding), propertyChanged: SetRootLayoutPadding);
        }

        /// <summary>
        /// The casts assume the bindable is a PickerBase and the value is a
        /// List&lt;KeyValueOfProperty&gt;; a null list is accepted and ignored by the private
        /// setter.
        /// </summary>
        private static void SetSpinProperty(object bindable, object oldValue, object newValue)
        {
            PickerBase pickerBase = (PickerBase)bindable;
            pickerBase.privateSpinProperty = (List<KeyValueOfProperty>)newValue;
        }

        private static void SetSpinCurrentValuePropertyMaps(object bindable, object oldValue, object newValue)
        {
            PickerBase pickerBase = (PickerBase)bindable;
            pickerBase.privateSpinCurrentValuePropertyMaps = (List<KeyValueOfProperty>)newValue;
        }

        private static void SetDelimiterProperty(object bindable, object oldValue, object newValue)
        {
            PickerBase pickerBase = (PickerBase)bindable;
            pickerBase.privateDelimiterProperty = (List<KeyValueOfProperty>)newValue;
        }

        private static void SetThemeDelimiterColorChip(object bindable, object oldValue, object newValue)
        {
            PickerBase pickerBase = (PickerBase)bindable;
            pickerBase.privateThemeDelimiterColorChip = (string)newValue;
        }

        /// <summary>
        /// Used as a defaultValueCreator, so it runs on the instance whose default is being read.
        /// </summary>
        private static object GetThemeDelimiterColorChip(object bindable)
        {
            PickerBase pickerBase = (PickerBase)bindable;
            return pickerBase.privateThemeDelimiterColorChip;
        }

        private static void SetAutoLaunchNumberKeyPadEnabled(object bindable, object oldValue, object newValue)
        {
            PickerBase pickerBase = (PickerBase)bindable;
            pickerBase.privateAutoLaunchNumberKeyPadEnabled = (bool)newValue;
        }

        private static object GetAutoLaunchNumberKeyPadEnabled(object bindable)
        {
            PickerBase pickerBase = (PickerBase)bindable;
            return pickerBase.privateAutoLaunchNumberKeyPadEnabled;
        }

        /// <summary>
        /// A Padding is passed through even when RootLayout is missing; the private setter then
        /// drops it.
        /// </summary>
        private static void SetRootLayoutPadding(object bindable, object oldValue, object newValue)
        {
            PickerBase pickerBase = (PickerBase)bindable;
            pickerBase.privateRootLayoutPadding = (Padding)newValue;
        }

        /// <summary>
        /// Step sizes passed to UpdateCurrentValue: an Up key adds PLUS and a Down key adds MINUS.
        /// </summary>
        internal const int PLUS = 1;
        internal const int MINUS = -1;
        /// <summary>
        /// Stays 0 until CreatePicker looks it up from Constant.PickerWidth, so UpdateLayout before
        /// CreatePicker yields a zero width.
        /// </summary>
        internal int pickerWidth = 0;
        internal PickerPresetBase pickerPreset = null;
        /// <summary>
        /// Index into pickerPreset.SpinArray of the spin that holds or will receive focus.
        /// ChangeFocused, SpinFocusGained, OnKeyEvent and SetFocusToSpinner all share it.
        /// </summary>
        internal int currentSpinIndex = 0;

        /// <summary>
        /// Backing delegate for SpinControlEvent. AddSpinControlEvent skips building event
        /// arguments while it is null.
        /// </summary>
        private EventHandler<SpinControlEventArgs> spinControlEventHandler = null;
        private bool autoLaunchNumberKeyPadEnabled = false;
        private string themeDelimiterColorChip;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        /// <param name="preset">Picker preset name</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public PickerBase(string preset) : base(preset, null)
        {
            // Subscribes OnKeyEvent; Dispose removes it again only on explicit disposal.
            Initialize();
        }

        /// <summary>
        /// This will change focus view.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public override void OnFocusGained()
        {
            // Focus is handed to a spin only while the stored index is below the spin count. The
            // check uses pickerPreset.SpinArray, so the preset must already be set.
            if (currentSpinIndex < pickerPreset.SpinArray.Count())
            {
                SetFocusToSpinner();
            }
        }

        /// <summary>
        /// This method is invoked from Focus Manager.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public override void OnFocusLost()
        {
            if (currentSpinIndex < pickerPreset.SpinArray.Count())
            {
                // Clears only the spin at the stored index, which should be the only focused one
                // because SpinFocusGained unfocuses the rest.
                pickerPreset.SpinArray[currentSpinIndex].Focused = false;
            }
        }

        /// <summary>
        /// Because the size of the component varies during runtime, it is calculated.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public override void UpdateLayout()
        {
            // Width comes from the spin count chosen in CreatePicker, and height is fixed, before
            // the base class lays out with UnitSize.
            UnitSize.Width = pickerWidth;
            UnitSize.Height = Constant.PickerHeight;
            base.UpdateLayout();
        }

        /// <summary>
        /// This will change the delimiter string value.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        /// <param name="index">Index of the delimiter you want to change at array</param>
        /// <param name="text">Text to change</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ChangeDelimiterText(int index, string text)
        {
            // Indexes at or past the delimiter count are ignored without logging. Delimiters
            // number one fewer than spins, so three spins give indexes 0 and 1.
            if (index < pickerPreset.DelimiterArray.Count())
            {
                pickerPreset.DelimiterArray[index].Text = text;
            }
        }

        /// <summary>
        /// The property of the SpinControlV inside the PickerBase.
        /// </summary>
        /// <code>
        /// KeyValueOfProperty spinConfig = new KeyValueOfProperty()
        /// {
        ///     Index = (int)SpinControlFormat.Second,
        ///     PropertyMap = new Dictionary<string, object>()
        ///     {
        ///         {"startValue", 0},
        ///         {"currentValue", 12},
        ///         {"EndValue", 59},
        ///         {"cyclic", true}
        ///     }
        /// };
        /// </code>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public List<KeyValueOfProperty> SpinProperty
        {
            // Write-only. The value is applied once to the spins and not kept.
            set
            {
                if (FluxApplication.IsUsingXaml)
                {
                    SetValue(SpinPropertyProperty, value);
                }
                else
                {
                    privateSpinProperty = value;
                }
            }
        }

        /// <summary>
        /// Value to sent picker preset.
        /// </summary>
        /// <code>
        /// List&lt;KeyValueOfProperty&gt; spinCurrentValueMaps = new List&lt;KeyValueOfProperty&gt;()
        /// {
        ///     new KeyValueOfProperty()
        ///     {
        ///         Index = (int)SpinControlFormat.Second,
        ///         PropertyMap = new Dictionary&lt;string, object&gt;()
        ///         {
        ///             { "currentValue", 45 }
        ///         }
        ///     }
        /// }
        /// </code>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public List<KeyValueOfProperty> SpinCurrentValuePropertyMaps
        {
            // Write-only. Each map becomes a spin's CurrentValuePropertyMap without the
            // CanBeChanged filtering used by SpinProperty.
            set
            {
                if (FluxApplication.IsUsingXaml)
                {
                    SetValue(SpinCurrentValuePropertyMapsProperty, value);
                }
                else
                {
                    privateSpinCurrentValuePropertyMaps = value;
                }
            }
        }

        /// <summary>
        /// The property of the TextControl inside the PickerBase.
        /// </summary>
        /// <code>
        /// KeyValueOfProperty DelimiterConfig = new KeyValueOfProperty()
        /// {
        ///     Index = (int)DelimiterFormat.Second,
        ///     PropertyMap = new Dictionary&lt;string, object&gt;()
        ///     {
        ///         {"text", "~"},
        ///         {"themeTextColorChip", "tv.m.black20g048"}
        ///     }
        /// };
        /// </code>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public List<KeyValueOfProperty> DelimiterProperty
        {
            // Write-only. Each entry is filtered and applied to one delimiter TextBox by index.
            set
            {
                if (FluxApplication.IsUsingXaml)
                {
                    SetValue(DelimiterPropertyProperty, value);
                }
                else
                {
                    privateDelimiterProperty = value;
                }
            }
        }

        /// <summary>
        /// This property is theme's default delimiter color chip.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        /// <code>
        /// TizenFx_Dropdown.ThemeDelimiterColorChip = "tv.m.black20g020";
        /// </code>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string ThemeDelimiterColorChip
        {
            get
            {
                // On the XAML path the value comes from the bindable store, whose default is read
                // from the backing field by GetThemeDelimiterColorChip.
                if (FluxApplication.IsUsingXaml)
                {
                    return (string)GetValue(ThemeDelimiterColorChipProperty);
                }
                else
                {
                    return privateThemeDelimiterColorChip;
                }
            }
            set
            {
                if (FluxApplication.IsUsingXaml)
                {
                    SetValue(ThemeDelimiterColorChipProperty, value);
                }
                else
                {
                    privateThemeDelimiterColorChip = value;
                }
            }
        }

        /// <summary>Picker event generated and spin control event propagated </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public event EventHandler<SpinControlEventArgs> SpinControlEvent
        {
            // Handlers are combined directly on the private delegate, so subscribers receive both
            // FocusChanged and ValueChanged events from AddSpinControlEvent.
            add
            {
                spinControlEventHandler += value;
            }
            remove
            {
                spinControlEventHandler -= value;
            }
        }
        /// <summary>
        /// Auto launch number key pad event when focus is on. <br />
        /// default value : false
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual bool AutoLaunchNumberKeyPadEnabled
        {
            get
            {
                // Returns the stored flag. The spins keep their own copies, set when the flag is
                // assigned.
                if (FluxApplication.IsUsingXaml)
                {
                    return (bool)GetValue(AutoLaunchNumberKeyPadEnabledProperty);
                }
                else
                {
                    return privateAutoLaunchNumberKeyPadEnabled;
                }
            }
            set
            {
                if (FluxApplication.IsUsingXaml)
                {
                    SetValue(AutoLaunchNumberKeyPadEnabledProperty, value);
                }
                else
                {
                    privateAutoLaunchNumberKeyPadEnabled = value;
                }
            }
        }

        /// <summary>Padding value of root layout</summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Padding RootLayoutPadding
        {
            // Write-only. The padding goes straight into the root layout's LayoutParam.
            set
            {
                if (FluxApplication.IsUsingXaml)
                {
                    SetValue(RootLayoutPaddingProperty, value);
                }
                else
                {
                    privateRootLayoutPadding = value;
                }
            }
        }

        /// <summary>
        /// Applies each entry to the spin at its Index. An out-of-range index logs and returns, so
        /// entries before it stay applied and entries after it are skipped. Keys that the target
        /// spin reports it cannot change are removed from the entry's own PropertyMap, so the
        /// caller's map is modified, and then the rest is handed to SetProperty.
        /// </summary>
        private List<KeyValueOfProperty> privateSpinProperty
        {
            set
            {
                // A null list, including the default of the XAML property, changes nothing.
                if (value == null)
                    return;

                foreach (KeyValueOfProperty keyValueOfProperty in value)
                {
                    int index = keyValueOfProperty.Index;
                    // Negative indexes are rejected as well as those past the end; for two spins
                    // only 0 and 1 pass.
                    if (index < 0 || index >= pickerPreset.SpinArray.Count())
                    {
                        FluxLogger.ErrorP("Out of index :%d1", index);
                        return;
                    }
                    foreach (KeyValuePair<string, object> item in keyValueOfProperty.PropertyMap)
                    {
                        if (!pickerPreset.SpinArray[index].CanBeChanged(item.Key))
                        {
                            keyValueOfProperty.PropertyMap.Remove(item.Key);
                        }
                    }
                    pickerPreset.SpinArray[index].SetProperty(keyValueOfProperty.PropertyMap);
                }
            }
        }

        /// <summary>
        /// Replaces CurrentValuePropertyMap on each indexed spin. Range handling is the same as for
        /// SpinProperty: the first bad index stops the loop.
        /// </summary>
        private List<KeyValueOfProperty> privateSpinCurrentValuePropertyMaps
        {
            set
            {
                if (value == null)
                    return;

                foreach (KeyValueOfProperty keyValueOfProperty in value)
                {
                    int index = keyValueOfProperty.Index;
                    if (index < 0 || index >= pickerPreset.SpinArray.Count())
                    {
                        FluxLogger.ErrorP("Out of index :%d1", index);
                        return;
                    }
                    pickerPreset.SpinArray[index].CurrentValuePropertyMap = keyValueOfProperty.PropertyMap;
                }
            }
        }

        /// <summary>
        /// Mirrors privateSpinProperty for delimiter TextBoxes: indexes are checked against
        /// DelimiterArray, unchangeable keys are removed from the caller's map, and the remainder
        /// goes to SetProperty.
        /// </summary>
        private List<KeyValueOfProperty> privateDelimiterProperty
        {
            set
            {
                if (value == null)
                    return;

                foreach (KeyValueOfProperty keyValueOfProperty in value)
                {
                    int index = keyValueOfProperty.Index;
                    if (index < 0 || index >= pickerPreset.DelimiterArray.Count())
                    {
                        FluxLogger.ErrorP("Out of index :%d1", index);
                        return;
                    }
                    foreach (KeyValuePair<string, object> item in keyValueOfProperty.PropertyMap)
                    {
                        if (!pickerPreset.DelimiterArray[index].CanBeChanged(item.Key))
                        {
                            keyValueOfProperty.PropertyMap.Remove(item.Key);
                        }
                    }
                    pickerPreset.DelimiterArray[index].SetProperty(keyValueOfProperty.PropertyMap);
                }
            }
        }

        /// <summary>
        /// The field keeps the last value even when there are no delimiters, so a later read by the
        /// getter or the XAML default creator returns it.
        /// </summary>
        private string privateThemeDelimiterColorChip
        {
            get
            {
                return themeDelimiterColorChip;
            }
            set
            {
                themeDelimiterColorChip = value;
                // Every non-null delimiter gets the same chip, which overrides any per-delimiter
                // themeTextColorChip set earlier through DelimiterProperty.
                foreach (TextBox textBox in pickerPreset.DelimiterArray)
                {
                    if (textBox == null)
                        continue;
                    textBox.ThemeTextColorChip = themeDelimiterColorChip;
                }
            }
        }

        /// <summary>
        /// Sets both flags on each spin. AutoProcessNumberKeyEnabled is the one that OnKeyEvent
        /// checks before sending digit and BackSpace keys to a spin.
        /// </summary>
        private bool privateAutoLaunchNumberKeyPadEnabled
        {
            get
            {
                return autoLaunchNumberKeyPadEnabled;
            }
            set
            {
                autoLaunchNumberKeyPadEnabled = value;
                foreach (SpinControlV spinControl in pickerPreset.SpinArray)
                {
                    if (spinControl != null)
                    {
                        spinControl.AutoLaunchNumberKeyPadEnabled = value;
                        spinControl.AutoProcessNumberKeyEnabled = value;
                    }
                }
            }
        }

        /// <summary>
        /// No backing field is kept. Without a RootLayout the value is lost, and there is no getter
        /// to read it back.
        /// </summary>
        private Padding privateRootLayoutPadding
        {
            set
            {
                if (pickerPreset.RootLayout != null)
                {
                    pickerPreset.RootLayout.LayoutParam.Padding = value;
                }
            }
        }
        #region
        /// <summary>
        /// Release the internal component and its child components.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        /// <param name="type">DisposeTypes</param>
        protected override void Dispose(DisposeTypes type)
        {
            // Repeated calls return at once, so handlers are never removed twice.
            if (disposed)
            {
                return;
            }

            // Handlers are removed only on explicit disposal, and only from spins that are still
            // non-null.
            if (type == DisposeTypes.Explicit)
            {
                KeyEvent -= OnKeyEvent;
                foreach (SpinControlV spinControl in pickerPreset.SpinArray)
                {

                    if (spinControl != null)
                    {
                        spinControl.FocusGained -= SpinFocusGained;
                        spinControl.ValueChangedEvent -= SpinValueChangedEvent;
                    }
                }
            }

            base.Dispose(type);

            // Cleared after base.Dispose, so members that use pickerPreset must not run after
            // disposal.
            pickerPreset = null;
        }

        /// <summary>
        /// Returns the date and time sent with spin control events.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual DateTime CurrentDateTime()
        {
            // Default timestamp for spin control events. Subclasses can supply the value the
            // picker represents instead of the current time.
            return DateTime.Now;
        }

        /// <summary>
        /// If there is an update event for Date picker
        /// This function resets date spin values
        /// according to year and month 
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual void UpdateDate(int num) { }
        #endregion

        /// <summary>
        /// Any preset that is not a PickerPresetBase, null included, throws. The exception type is
        /// ArgumentNullException even when a wrong type is given.
        /// </summary>
        internal override void InitializeComponent(PresetBase preset)
        {
            pickerPreset = preset as PickerPresetBase;

            if (pickerPreset == null)
            {
                throw new ArgumentNullException($"preset was wrong : {preset}");
            }
        }

        /// <summary>
        /// Called with PLUS or MINUS on Up and Down. The base does nothing, so the value logic
        /// lives in subclasses.
        /// </summary>
        internal virtual void UpdateCurrentValue(int num) { }
        /// <summary>
        /// Subscribed to every spin's ValueChangedEvent in CreatePicker and unsubscribed on
        /// explicit Dispose.
        /// </summary>
        internal virtual void SpinValueChangedEvent(object sender, SpinControlBase.ValueChangedArgs e) { }

        /// <summary>
        /// Moves currentSpinIndex one step and returns true only if the new spin exists and is
        /// visible. Otherwise the index is restored and false is returned, so the key is not
        /// consumed. For example, with 3 spins at index 2 in left-to-right layout, Right makes the
        /// index 3, which fails the Length check, so it goes back to 2 and the method returns
        /// false.
        /// </summary>
        private bool ChangeFocused(bool isLeft)
        {
            if (pickerPreset.SpinArray != null && currentSpinIndex <= pickerPreset.SpinArray.Count() && currentSpinIndex >= 0)
            {
                // Left means previous unless the layout is right-to-left; in RTL, Right (and
                // Return, which calls with false) means previous instead.
                if ((isLeft && UIDirection != UIDirection.RTL) || (!isLeft && UIDirection == UIDirection.RTL))//Prev
                {
                    currentSpinIndex--;
                    if (currentSpinIndex >= 0 && ((View)pickerPreset.SpinArray[currentSpinIndex]).Visibility)
                    {
                        // Only the spin being left is cleared before SetFocusToSpinner focuses the
                        // new one.
                        pickerPreset.SpinArray[currentSpinIndex + 1].Focused = false;
                    }
                    else
                    {
                        currentSpinIndex++;
                        return false;
                    }
                }
                else//Next
                {
                    currentSpinIndex++;
                    // Hidden spins block movement and are not skipped, so focus cannot jump over
                    // an invisible spin to a visible one beyond it.
                    if (currentSpinIndex < pickerPreset.SpinArray.Length && ((View)pickerPreset.SpinArray[currentSpinIndex]).Visibility)
                    {
                        pickerPreset.SpinArray[currentSpinIndex - 1].Focused = false;
                    }
                    else
                    {
                        currentSpinIndex--;
                        return false;
                    }
                }

                // Also raises a FocusChanged event carrying the new index.
                SetFocusToSpinner();

                return true;
            }
            return false;
        }

        /// <summary>
        /// Handles only key-down events and only while the stored index points at a non-null spin.
        /// Returning true marks the key as consumed by the picker.
        /// </summary>
        private bool OnKeyEvent(object source, KeyEventArgs e)
        {
            bool result = false;

            // check key press event
            if (currentSpinIndex >= 0 && currentSpinIndex < pickerPreset.SpinArray.Count()
                && pickerPreset.SpinArray[currentSpinIndex] != null && e.Key.State == Key.StateType.Down)
            {
                string keyPressedName = TVKeyExtension.KeyPressedNameInVerticalDirection(e.Key);
                // Digit and BackSpace keys go to the focused spin only when its
                // AutoProcessNumberKeyEnabled is set; in that case no navigation case is checked.
                if (pickerPreset.SpinArray[currentSpinIndex].AutoProcessNumberKeyEnabled && CheckNumberKey(keyPressedName))
                {
                    pickerPreset.SpinArray[currentSpinIndex].UpdateCurrentValueByPressedNumberKey(keyPressedName);
                    return true;
                }
                switch (keyPressedName)
                {
                    case "Left":
                        if (ChangeFocused(true))
                        {
                            result = true;
                        }
                        break;

                    case "Right":
                        if (ChangeFocused(false))
                        {
                            result = true;
                        }
                        break;
                    // Return and keypad Enter move focus like Right, including the reversal in
                    // right-to-left layout. On the last visible spin they are not consumed.
                    case "Return":
                    case "KP_Enter":
                        if (ChangeFocused(false))
                        {
                            result = true;
                        }
                        break;
                    case "Up":
                        {
                            // A disabled spin neither changes nor consumes Up or Down, so the key
                            // is left unconsumed.
                            if (!pickerPreset.SpinArray[currentSpinIndex].Disabled)
                            {
                                AudioFeedback.Instance.Play(AudioFeedback.Pattern.MoveNavigation);
                                // PlayAnimation gets false for Up and true for Down;
                                // UpdateCurrentValue then changes the value, and a ValueChanged
                                // event reports the spin index.
                                pickerPreset.SpinArray[currentSpinIndex].PlayAnimation(false);
                                UpdateCurrentValue(PLUS);

                                AddSpinControlEvent(EventTypes.ValueChanged, currentSpinIndex);
                                result = true;
                            }
                            break;
                        }
                    case "Down":
                        {
                            if (!pickerPreset.SpinArray[currentSpinIndex].Disabled)
                            {
                                AudioFeedback.Instance.Play(AudioFeedback.Pattern.MoveNavigation);
                                pickerPreset.SpinArray[currentSpinIndex].PlayAnimation(true);
                                UpdateCurrentValue(MINUS);

                                AddSpinControlEvent(EventTypes.ValueChanged, currentSpinIndex);
                                result = true;
                            }
                            break;
                        }
                }
            }
            return result;
        }

        /// <summary>
        /// BackSpace counts as a number key, so it is sent to the spin for editing along with the
        /// top-row and keypad digits 0 to 9.
        /// </summary>
        private bool CheckNumberKey(string keyPressedName)
        {
            if (keyPressedName == "BackSpace" || keyPressedName == "0" || keyPressedName == "1" ||
                keyPressedName == "2" || keyPressedName == "3" || keyPressedName == "4" || keyPressedName == "5" ||
                keyPressedName == "6" || keyPressedName == "7" || keyPressedName == "8" || keyPressedName == "9" ||
                keyPressedName == "KP_0" || keyPressedName == "KP_1" || keyPressedName == "KP_2" ||
                keyPressedName == "KP_3" || keyPressedName == "KP_4" || keyPressedName == "KP_5" || keyPressedName == "KP_6" ||
                keyPressedName == "KP_7" || keyPressedName == "KP_8" || keyPressedName == "KP_9")
            {
                return true;
            }
            return false;
        }

        private void Initialize()
        {
            // Disabling state propagation keeps the picker's own focus state from spreading to its
            // child spins, whose Focused flags are managed here.
            EnablePropagateState = false;

            KeyEvent += OnKeyEvent;
        }

        /// <summary>
        /// spinCount must be at least 1, because it selects Constant.PickerWidth[spinCount - 1];
        /// for 3 spins that is PickerWidth[2]. pickerWidth is set before the checks, so it keeps
        /// the new value even if creation then throws.
        /// </summary>
        internal void CreatePicker(int spinCount, string delimiter)
        {
            pickerPreset.CreatePicker(spinCount, delimiter);
            pickerWidth = Constant.PickerWidth[spinCount - 1];

            // The preset must yield exactly spinCount spins and a non-null delimiter array of
            // exactly spinCount - 1 entries; 3 spins need 2 delimiters, and 1 spin needs an empty
            // array. Any mismatch throws.
            if (pickerPreset.DelimiterArray == null || pickerPreset.SpinArray == null ||
                pickerPreset.SpinArray.Count() != spinCount || (spinCount > 1 && pickerPreset.DelimiterArray == null) ||
                (pickerPreset.DelimiterArray != null && pickerPreset.DelimiterArray.Count() != (spinCount - 1)))
            {
                throw new ArgumentNullException($"SpinArray create fail");
            }

            foreach (TextBox textBox in pickerPreset.DelimiterArray)
            {
                if (textBox == null)
                {
                    throw new ArgumentNullException($"DelimiterArray create fail");
                }
            }

            // Every spin is checked before its handlers are added, so a null spin throws and
            // leaves earlier spins subscribed.
            foreach (SpinControlV spinControl in pickerPreset.SpinArray)
            {
                if (spinControl == null)
                {
                    throw new ArgumentNullException($"SpinArray create fail");
                }
                spinControl.FocusGained += SpinFocusGained;
                spinControl.ValueChangedEvent += SpinValueChangedEvent;
            }
        }

        /// <summary>
        /// Runs when a spin takes focus by itself, for example through the focus manager. It
        /// records that spin's index and unfocuses all the others. A sender that is not in
        /// SpinArray leaves the index unchanged but still unfocuses every spin.
        /// </summary>
        private void SpinFocusGained(object sender, EventArgs e)
        {
            SpinControlV spinControl = sender as SpinControlV;

            if (spinControl != null)
            {
                for (int i = 0; i < pickerPreset.SpinArray.Count(); i++)
                {
                    if (spinControl == pickerPreset.SpinArray[i])
                    {
                        currentSpinIndex = i;
                    }
                    else
                    {
                        pickerPreset.SpinArray[i].Focused = false;
                    }
                }

                // If the picker already has focus, focus is reapplied to the recorded spin and
                // announced. Otherwise framework focus is moved to the picker itself.
                if (Focused == true)
                {
                    SetFocusToSpinner();//view focused before spin control focused
                }
                else
                {
                    FocusManager.Instance.SetCurrentFocusView(this);
                }
            }
        }

        /// <summary>
        /// Builds the arguments only when someone is subscribed. The timestamp comes from the
        /// virtual CurrentDateTime, so subclasses decide what is reported.
        /// </summary>
        private void AddSpinControlEvent(EventTypes eventType, int index)
        {
            if (spinControlEventHandler != null)
            {
                SpinControlEventArgs e = new SpinControlEventArgs(this)
                {
                    EventType = eventType,
                    SpinControlIndex = index,
                    CurrentDateTime = CurrentDateTime(),
                };
                spinControlEventHandler(this, e);
            }
        }

        /// <summary>
        /// Does no bounds check. Callers keep currentSpinIndex within SpinArray first:
        /// OnFocusGained and ChangeFocused check it, and SpinFocusGained takes it from the array
        /// loop.
        /// </summary>
        private void SetFocusToSpinner()
        {
            pickerPreset.SpinArray[currentSpinIndex].Focused = true;
            AddSpinControlEvent(EventTypes.FocusChanged, currentSpinIndex);//send value to picker class
        }
    }
}
