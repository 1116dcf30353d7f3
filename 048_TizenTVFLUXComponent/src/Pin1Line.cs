/*
 * Builds a single-row PIN entry widget on top of PinBase, filling its element tree from a named
 * preset and exposing message text, message styling, row gap, row padding and pin-box alignment.
 * Each public property either goes through a bindable property when the application uses XAML or
 * writes straight to a private property. Both paths end in the same private setter, which finds a
 * named element with GetElement and changes it. The bindable properties are created in the static
 * constructor only in XAML mode and stay null otherwise. Constructors pass one row to the base,
 * then Initialize loads the preset, creates the pin boxes, builds the tree and hooks the message's
 * relayout handler, which Dispose unhooks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Tizen.NUI;
using Tizen.NUI.Binding;

namespace Tizen.TV.FLUX.Component
{
    public class Pin1Line : PinBase
    {

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static readonly BindableProperty MessageTextProperty = null;
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static readonly BindableProperty MessagePropertyMapProperty = null;
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static readonly BindableProperty PinFieldItemGapProperty = null;
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static readonly BindableProperty PinFieldPaddingProperty = null;
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static readonly BindableProperty PinBoxAlignmentProperty = null;

        /// <summary>
        /// Runs once per type. The empty branch leaves every bindable property null, so SetValue
        /// and GetValue must only be used when IsUsingXaml is true, which every public accessor
        /// checks before using them.
        /// </summary>
        static Pin1Line()
        {
            if (FluxApplication.IsUsingXaml == false)
            {
            }
            else
            {
                // The default value comes from GetMessageText, so reading the property before any
                // value is set returns the Message TextBox's current text. That read throws if no
                // such element exists.
                MessageTextProperty = BindableProperty.Create(nameof(MessageText), typeof(string), typeof(Pin1Line),
                    default(string), BindingMode.TwoWay,
                    propertyChanged: SetMessageText, defaultValueCreator: GetMessageText);

                MessagePropertyMapProperty = BindableProperty.Create(nameof(MessagePropertyMap), typeof(Dictionary<string, object>), typeof(Pin1Line),
                    default(Dictionary<string, object>), BindingMode.TwoWay,
                    propertyChanged: SetMessagePropertyMap);

                PinFieldItemGapProperty = BindableProperty.Create(nameof(PinFieldItemGap), typeof(int), typeof(Pin1Line),
                    default(int), BindingMode.TwoWay,
                    propertyChanged: SetPinFieldItemGap);

                PinFieldPaddingProperty = BindableProperty.Create(nameof(PinFieldPadding), typeof(Padding), typeof(Pin1Line),
                    default(Padding), BindingMode.TwoWay,
                    propertyChanged: SetPinFieldPadding);

                PinBoxAlignmentProperty = BindableProperty.Create(nameof(PinBoxAlignment), typeof(Aligns), typeof(Pin1Line),
                    default(Aligns), BindingMode.TwoWay,
                    propertyChanged: SetPinBoxAlignment);
            }
        }


        /// <summary>
        /// Each propertyChanged callback casts the bindable to Pin1Line and forwards the new value
        /// to the matching private setter, so XAML and direct assignment end in the same code;
        /// oldValue is ignored.
        /// </summary>
        private static void SetMessageText(object bindable, object oldValue, object newValue)
        {
            var view = (Pin1Line)bindable;
            view.privateMessageText = (string)newValue;
        }

        private static object GetMessageText(object bindable)
        {
            var view = (Pin1Line)bindable;
            return view.privateMessageText;
        }

        private static void SetMessagePropertyMap(object bindable, object oldValue, object newValue)
        {
            var view = (Pin1Line)bindable;
            view.privateMessagePropertyMap = (Dictionary<string, object>)newValue;
        }

        private static void SetPinFieldItemGap(object bindable, object oldValue, object newValue)
        {
            var view = (Pin1Line)bindable;
            view.privatePinFieldItemGap = (int)newValue;
        }

        private static void SetPinFieldPadding(object bindable, object oldValue, object newValue)
        {
            var view = (Pin1Line)bindable;
            view.privatePinFieldPadding = (Padding)newValue;
        }

        private static void SetPinBoxAlignment(object bindable, object oldValue, object newValue)
        {
            var view = (Pin1Line)bindable;
            view.privatePinBoxAlignment = (Aligns)newValue;
        }


        /// <summary>
        /// Component for Pin Widget, only one row.
        /// </summary>
        /// <param name="pinBoxCount">pinBox count of widget.</param>
        public Pin1Line(uint pinBoxCount = 4) :
            base(1, pinBoxCount)
        {
            // Set after the base constructor runs and before Initialize, which looks this name up
            // in PresetManager; the overloads that take a preset name pass it to the base
            // constructor instead.
            presetName = "C_PIN1Line_01";

            Initialize();
        }


        /// <summary>
        /// Component for Pin Widget, only one row.
        /// </summary>
        /// <param name="presetName">preset name of widget.</param>
        /// <param name="pinBoxCount">pinBox count of widget.</param>
        public Pin1Line(string presetName, uint pinBoxCount = 4) :
            base(presetName, 1, pinBoxCount)
        {
            Initialize();
        }


        /// <summary>
        /// Component for Pin Widget, only one row.
        /// </summary>
        /// <param name="pinBoxSize">width and height of pinBox</param>
        /// <param name="pinNumSize">number size in pinBox</param>
        /// <param name="pinBoxCount">pinBox count of widget</param>
        public Pin1Line(int pinBoxSize, int pinNumSize, uint pinBoxCount = 4) :
            base(1, pinBoxCount, pinBoxSize, pinNumSize)
        {
            // Same default preset as the parameterless form; pinBoxSize and pinNumSize go to the
            // base and are later read by Initialize when each pin box is created.
            presetName = "C_PIN1Line_01";

            Initialize();
        }


        /// <summary>
        /// Component for Pin Widget, only one row.
        /// </summary>
        /// <param name="presetName">preset name of widget.</param>
        /// <param name="pinBoxCount">pinBox count of widget.</param>
        /// <param name="pinBoxSize">width and height of pinBox</param>
        /// <param name="pinNumSize">number size in pinBox</param>
        public Pin1Line(string presetName, int pinBoxSize, int pinNumSize, uint pinBoxCount = 4) :
            base(presetName, 1, pinBoxCount, pinBoxSize, pinNumSize)
        {
            Initialize();
        }


        /// <summary>
        /// Get or set the message text
        /// </summary>
        /// <value>The message text to display</value>
        public string MessageText
        {
            get
            {
                // In XAML mode the value comes from the binding system, whose starting value is
                // read through GetMessageText; otherwise the TextBox is read directly.
                if (FluxApplication.IsUsingXaml)
                {
                    return (string)GetValue(MessageTextProperty);
                }
                else
                {
                    return privateMessageText;
                }
            }
            set
            {
                if (FluxApplication.IsUsingXaml)
                {
                    SetValue(MessageTextProperty, value);
                }
                else
                {
                    privateMessageText = value;
                }
            }
        }

        /// <summary>
        /// Keeps no field of its own: it reads and writes the Text of the element named Message.
        /// Reading throws ArgumentNullException when that element is missing or is not a TextBox,
        /// while writing then does nothing.
        /// </summary>
        private string privateMessageText
        {
            get
            {
                if (GetElement("Message") is TextBox Message)
                {
                    return Message.Text;
                }
                else
                {
                    throw new ArgumentNullException("EnterMessage Text is null!!!");
                }
            }
            set
            {
                if (GetElement("Message") is TextBox Message)
                {
                    Message.Text = value;
                    // Assigning any text, including null or empty, also makes the message visible.
                    Message.Show();
                }
            }
        }

        /// <summary>
        /// Set widget message property
        /// </summary>
        public Dictionary<string, object> MessagePropertyMap
        {
            // Write-only; the map is applied to the Message TextBox rather than stored, so it
            // cannot be read back.
            set
            {
                if (FluxApplication.IsUsingXaml)
                {
                    SetValue(MessagePropertyMapProperty, value);
                }
                else
                {
                    privateMessagePropertyMap = value;
                }
            }
        }

        private Dictionary<string, object> privateMessagePropertyMap
        {
            set
            {
                // A null map is ignored, so nothing on the TextBox is reset.
                if (value == null)
                {
                    return;
                }

                if (GetElement("Message") is TextBox Message)
                {
                    foreach (KeyValuePair<string, object> item in value)
                    {
                        if (Message.CanBeChanged(item.Key) == false)
                        {
                            value.Remove(item.Key);
                        }
                    }
                    Message.SetProperty(value);
                }
            }
        }


        /// <summary>
        /// Set space between PinFields in rootLayout.
        /// </summary>
        public int PinFieldItemGap
        {
            // Write-only like the other layout setters; the gap lives only in the RootLayout
            // element's LayoutParam.
            set
            {
                if (FluxApplication.IsUsingXaml)
                {
                    SetValue(PinFieldItemGapProperty, value);
                }
                else
                {
                    privatePinFieldItemGap = value;
                }
            }
        }

        private int privatePinFieldItemGap
        {
            set
            {
                // If no Layout named RootLayout exists, the value is dropped without error.
                if (GetElement("RootLayout") is Layout RootLayout)
                {
                    RootLayout.LayoutParam.ItemGap = value;
                }
            }
        }


        /// <summary>
        /// Set padding of rootLayout which includes all elements related to Pin 
        /// </summary>
        public Padding PinFieldPadding
        {
            set
            {
                if (FluxApplication.IsUsingXaml)
                {
                    SetValue(PinFieldPaddingProperty, value);
                }
                else
                {
                    privatePinFieldPadding = value;
                }
            }
        }

        private Padding privatePinFieldPadding
        {
            set
            {
                // Changes the existing RootLayout's LayoutParam in place; nothing is kept on this
                // widget, and a missing RootLayout means the padding is dropped.
                if (GetElement("RootLayout") is Layout RootLayout)
                {
                    RootLayout.LayoutParam.Padding = value;
                }
            }
        }

        /// <summary>
        /// Set alignment of pinBoxs
        /// </summary>
        public Aligns PinBoxAlignment
        {
            set
            {
                if (FluxApplication.IsUsingXaml)
                {
                    SetValue(PinBoxAlignmentProperty, value);
                }
                else
                {
                    privatePinBoxAlignment = value;
                }
            }
        }

        private Aligns privatePinBoxAlignment
        {
            set
            {
                // Pin-box layouts are found by a composed name made of numOfRows, numRow, the box
                // number and a fixed 2, joined by dashes; for example num 3 gives "1-2-3-2".
                int numOfRows = 1, numRow = 2;
                // Box numbers run from 1 to pinBoxCountPerRow inclusive, matching the 1-based
                // numbers Initialize gives CreatePinBox; with four boxes per row the names are
                // "1-2-1-2" through "1-2-4-2".
                for (int num = 1; num <= pinBoxCountPerRow; num++)
                {
                    string layoutName = numOfRows.ToString() + "-" + numRow.ToString() + "-" + num.ToString() + "-2";
                    // Names with no matching Layout are skipped, so only the boxes that exist get
                    // the new alignment.
                    if (GetElement(layoutName) is Layout PinBoxLayout)
                    {
                        PinBoxLayout.LayoutParam.Align = value;
                    }

                }
            }
        }

        /// <summary>
        /// Dispose resource for Pin widget if it is not null
        /// </summary>
        /// <param name="type">Dispose type</param>
        protected override void Dispose(DisposeTypes type)
        {
            // Repeated Dispose calls return here, so the handler is removed and the base disposed
            // only once.
            if (disposed == true)
                return;

            // The relayout handler is removed before base.Dispose, while GetElement can still be
            // used to find the Message element.
            if (GetElement("Message") is TextBox Message)
            {
                Message.Relayout -= OnTextRelayout;
            }

            base.Dispose(type);
        }

        private void Initialize()
        {
            // The elements, pin boxes and tree are only set up when the preset named by presetName
            // is a CPin1Line; otherwise this block is skipped and only the message hook below is
            // tried.
            if (PresetManager.GetPreset(presetName) is CPin1Line cPin1Line)
            {
                // From here GetElement resolves names against the preset's element set and element
                // name.
                elements = cPin1Line.elements;
                elementName = cPin1Line.ElementName;

                // Boxes are numbered from 1, so a pinBoxCount of 4 creates boxes 1 to 4, each with
                // the pinBoxSize and pinNumSize held by this widget.
                for (int num = 0; num < pinBoxCount; num++)
                {
                    //Create PinBox
                    cPin1Line.CreatePinBox(num + 1, pinBoxSize, pinNumSize);
                }

                // Actions are attached and the tree is built only after every pin box has been
                // created on the preset, and the finish event is registered last.
                AddActionToUIPlate();
                CreateTree();
                RegisterPinBoxFinishedEvent();
            }

            // This runs whether or not the preset matched; the same handler is detached again in
            // Dispose.
            if (GetElement("Message") is TextBox Message)
            {
                Message.Relayout += OnTextRelayout;
            }
        }

    }
}
