using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using System.ComponentModel;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// RadioButton is the set type button. <br />
    /// RadioButton is the radio button function, when this component is checked, then the other check status are cancled which in the same group.<br />
    /// RadioButton is an extension of <see cref="Selection" />.
    /// </summary>
    /// <example>
    /// <code>
    /// using Tizen.NUI;
    /// using Tizen.TV.NUI;
    /// void RadioButtonExample()
    /// {
    ///     RadioButton radioButton = new RadioButton();
    ///     radioButton.ItemGroup = new RadioButtonGroup();
    ///     radioButton.ItemGroup.Add(radioButton);
    ///     radioButton.Text = "RadioButton created normally";
    ///     radioButton.IconURL = @"/opt/usr/globalapps/org.tizen.nui.tvsampleapp/res/images/radiobutton_icon.png";
    ///
    ///     IconAttributes rbIconAttr = new IconAttributes();
    ///     rbIconAttr.IconBaseSource = @"/opt/usr/globalapps/org.tizen.nui.tvsampleapp/res/images/WatchNow_60.png";
    ///     TextAttributes rbTextAttr = new TextAttributes();
    ///     rbTextAttr.TextColor = Color.Red;
    ///     rbTextAttr.PointSize = 40.0f;
    ///
    ///     RadioButton.Attributes rbAttributes = new RadioButton.Attributes();
    ///     rbAttributes.Text = "RadioButton created by attributes";
    ///     rbAttributes.IconAttrs = rbIconAttr;
    ///     rbAttributes.TextAttrs = rbTextAttr;
    ///     rbAttributes.IconURL = @"/opt/usr/globalapps/org.tizen.nui.tvsampleapp/res/images/WatchNow_60.png";
    ///     rbAttributes.ThemeChangeSensitive = false;
    ///     RadioButton radioButtonAttributes = new RadioButton(rbAttributes);
    ///     radioButtonAttributes.ItemGroup = radioButton.ItemGroup;
    ///     radioButtonAttributes.IconURL = @"/opt/usr/globalapps/org.tizen.nui.tvsampleapp/res/images/radiobutton_icon.png";
    ///     radioButtonAttributes.Position = new Position((radioButton.SizeWidth/2-radioButton.SizeWidth)/2, 0.0f, 0.0f);
    ///     Window.Instance.GetDefaultLayer().Add(radioButton);
    ///     Window.Instance.GetDefaultLayer().Add(radioButtonAttributes);
    ///     radioButton.State = ComponentState.Focused;// manually shown the effect of the focused state
    ///     radioButtonAttributes.State = ComponentState.Focused;// manually shown the effect of the focused state
    ///
    ///     // how to use ThemeChangeSensitive
    ///     rbAttributes = new RadioButton.Attributes();
    ///     rbAttributes.IconAttrs = rbIconAttr;
    ///     rbIconAttr.IdleColor = null;
    ///     rbIconAttr.SelectedColor = null;
    ///     rbIconAttr.SelectedFocusedColor = null;
    ///     rbIconAttr.UnfocusedCheckColor = null;
    ///     rbAttributes.TextAttrs = rbTextAttr;
    ///     rbAttributes.TextAttrs.PointSize = 40.0f;
    ///     rbAttributes.TextAttrs.TextColor = Color.Magenta;
    ///     rbTextAttr.SelectedColor = null;
    ///     rbTextAttr.FocusedColor = null;
    ///     rbTextAttr.SelectedFocusedColor = null;
    ///     rbAttributes.Text = "RadioButton ThemeChangeSensitive Test";
    ///     rbAttributes.IconURL = @"/opt/usr/globalapps/org.tizen.nui.tvsampleapp/res/images/WatchNow_60.png";
    ///     rbAttributes.ThemeChangeSensitive = true;
    ///     RadioButton radioButtonThemeChange = new RadioButton(rbAttributes);
    ///     radioButtonThemeChange.ItemGroup = radioButton.ItemGroup;
    ///     radioButtonThemeChange.IconURL = @"/opt/usr/globalapps/org.tizen.nui.tvsampleapp/res/images/radiobutton_icon.png";
    ///     radioButtonThemeChange.Position = new Position((radioButton.SizeWidth/2-radioButton.SizeWidth)/2, 200.0f, 0.0f);
    ///     Window.Instance.GetDefaultLayer().Add(radioButtonThemeChange);
    ///     radioButtonThemeChange.State = ComponentState.Focused;// manually shown the effect of the focused state
    /// }
    /// </code>
    /// </example>
    /// <since_tizen> 3 </since_tizen>
    public class RadioButton : Selection
    {
        #region ConstructorAndDestructor
        /// <summary>
        /// Static factory that builds a default RadioButton.
        /// </summary>
        static RadioButton CreateInstance()
        {
            return new RadioButton();
        }
        static RadioButton()
        {
        }
        #endregion ConstructorAndDestructor
        #region PublicAPI
        /// <summary>
        /// Create an instance of RadioButton.
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        public RadioButton()
        {
        }

        /// <summary>
        /// Create an instance of RadioButton with Style.
        /// </summary>
        /// <param name="style">style name</param>
        /// <since_tizen> 3 </since_tizen>
        public RadioButton(string style) : base(style, "RadioButton")
        {
        }

        /// <summary>
        /// Create an instance of RadioButton that has also attributes.
        /// The attributes override the look and feel settings from the style files.
        /// </summary>
        /// <param name="attr">The attributes of RadioButton</param>
        /// <since_tizen> 3 </since_tizen>
        public RadioButton(Attributes attr = null) : base(attr, "RadioButton")
        {
        }

        /// <summary>
        /// The group that the RadioButton is in<br />
        /// It is used to let the RadioButton user use RadioButtonGroup specified function.
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        public RadioButtonGroup ItemGroup
        {
            get { return itemGroup as RadioButtonGroup; }
            // The setter is internal so membership stays in step with the group:
            // RadioButtonGroup.Add and Remove set it together with the group's own list.
            internal set { itemGroup = value; }
        }
        #endregion PublicAPI

        #region ProtectedFunction
        /// <summary>
        /// When RadioButton is selected，handle the state that when RadioButton is selected
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        protected override void OnSelected()
        {
            TNLog.D("ProcessSelect current check state = " + this.CheckState);
            // Selecting an already checked radio button does nothing, so it cannot be unchecked by
            // selecting it again and the click motion is not replayed.
            if (false == this.CheckState)
            {
                // Unchecking the others is done by RadioButtonGroup.SelectionHandler, not here.
                this.CheckState = true;
                this.PlayClickMotion();
            }
        }
        #endregion ProtectedFunction

        #region InnerClass
        /// <summary>
        /// The Attributes about RadioButton<br />
        /// This is for setting some properties to RadioButton Component.
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        public new class Attributes : Selection.Attributes
        {
            /// <summary>
            /// Create an instance of Attributes
            /// </summary>
            /// <since_tizen> 3 </since_tizen>
            public Attributes() : base()
            {
            }

            /// <summary>
            /// Create an instance of Attributes with attrs
            /// </summary>
            /// <param name="attrs">According to the parameters to create an Attributes instance</param>
            /// <since_tizen> 3 </since_tizen>
            public Attributes(Attributes attrs) : base(attrs)
            {
            }

            /// <summary>
            /// Clone an Attributes object.
            /// </summary>
            /// <returns>One mirror of this Attributes.</returns>
            /// <since_tizen> 3 </since_tizen>
            public override Control.Attributes Clone()
            {
                // The copy constructor is used so the clone has the RadioButton Attributes type
                // rather than the base type.
                return new Attributes(this);
            }
        }
        #endregion InnerClass

    }

    /// <summary>
    /// RadioButtonGroup usually be used with <see cref="RadioButton" />
    /// It can manage the RadioButtons which in the same RadioButtonGroup with a radio map.<br />
    /// </summary>
    /// <seealso cref="RadioButton"/>
    /// <since_tizen> 3 </since_tizen>
    public class RadioButtonGroup : SelectionGroup
    {
        /// <summary>
        /// Create a RadioButtonGroup
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        public RadioButtonGroup() : base()
        {
        }

        /// <summary>
        /// Get a RadioButton in RadioButtonGroup by index
        /// </summary>
        /// <param name="index">the assigned index</param>
        /// <returns>the specified RadioButton</returns>
        /// <since_tizen> 3 </since_tizen>
        public RadioButton GetItemByIndex(int index)
        {
            // An index out of range is not checked here, so it fails in the indexer; a
            // non-RadioButton item gives null.
            return itemGroup[index] as RadioButton;
        }

        /// <summary>
        /// Get a RadioButton in RadioButtonGroup by id
        /// </summary>
        /// <param name="id">the specified id</param>
        /// <returns>the specified radio</returns>
        /// <since_tizen> 3 </since_tizen>
        public RadioButton GetItemById(int id)
        {
            // The first match wins when ids repeat; null is returned when none matches.
            foreach(RadioButton radio in itemGroup)
            {
                if (radio.Id == id)
                {
                    return radio;
                }
            }
            return null;
        }

        /// <summary>
        /// Add a RadioButton to RadioButtonGroup
        /// </summary>
        /// <param name="radio">the specified RadioButton</param>
        /// <since_tizen> 3 </since_tizen>
        public void Add(RadioButton radio)
        {
            // The group list is updated first, then the back reference, so ItemGroup never points
            // at a group that does not hold the button.
            AddSelection(radio);
            radio.ItemGroup = this;
        }

        /// <summary>
        /// Remove a RadioButton from the RadioButtonGroup
        /// </summary>
        /// <param name="radio">the specified RadioButton</param>
        /// <since_tizen> 3 </since_tizen>
        public void Remove(RadioButton radio)
        {
            RemoveSelection(radio);
            // The back reference is cleared even if the button was not in this group.
            radio.ItemGroup = null;
        }

        /// <summary>
        /// The handler when the selection is changed, which is called by RadioButton
        /// </summary>
        /// <param name="selection">the changed RadioButton</param>
        /// <since_tizen> 3 </since_tizen>
        protected override void SelectionHandler(Selection selection)
        {
            RadioButton radio = selection as RadioButton;
            // Buttons outside this group never clear the group's check states.
            if (false == itemGroup.Contains(radio))
            {
                TNLog.D("It is not in RadioButtonGroup");
                return;
            }

            // Every other member is unchecked, so at most one button in the group stays checked;
            // the selected one keeps its state.
            foreach (RadioButton item in itemGroup)
            {
                if (item != radio)
                {
                    item.CheckState = false;
                }
            }
        }
    }
}
