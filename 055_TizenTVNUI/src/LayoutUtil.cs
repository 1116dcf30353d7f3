using System;
using System.Reflection;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// Work for Layout processing. Several types of adjustments can be made to the alignment of the layout.
    /// </summary>
    internal static class LayoutUtil
    {
        /// <summary>
        /// Enum to set the alignment of the layout.
        /// </summary>
        public enum LayoutType
        {
            /// <summary>
            /// Default
            /// </summary>
            DEFAULT,

            /// <summary>
            /// Up-aligned and placed vertically
            /// </summary>
            ALIGN_TOP_N_ORIENTATION_VERTICAL,

            /// <summary>
            /// Up-aligned and placed horizontally
            /// </summary>
            ALIGN_TOP_N_ORIENTATOIN_HORIZONATL,

            /// <summary>
            /// Center-Aligned and placed vertically
            /// </summary>
            ALIGN_CENTERHORIZONTAL_ORIENTATION_VERTICAL,

            /// <summary>
            /// Center-Aligned and placed Horizontally
            /// </summary>
            ALIGN_CENTERHORIZONTAL_ORIENTATION_HORIZONTAL,

            /// <summary>
            /// Up-aligned
            /// </summary>
            ALIGN_TOP
        };

        /// <summary>
        /// The NUI assembly is found through a type it is known to hold, so LinearLayout can be
        /// created by name.
        /// </summary>
        private static readonly Assembly assembly = Assembly.GetAssembly(typeof(Tizen.NUI.Animation));

        /// <summary>
        /// These enum values are read by reflection once and cached across calls; a failed lookup
        /// leaves the field null and is retried on the next call.
        /// </summary>
        private static object horizontal = null;

        private static object vertical = null;

        private static object top = null;

        private static object centerhorizontal = null;

        private static object GetDummyLayout(LayoutUtil.LayoutType type)
        {
            object dummyLayout = null;
            try
            {
                // A new LinearLayout is created on every call and handed to the caller, so views
                // never share a layout instance.
                dummyLayout = assembly.CreateInstance("Tizen.NUI.LinearLayout");

                if (horizontal == null)
                {
                    // The nested type lookup may return null, but GetField on its result is not
                    // guarded and throws, which the catch below turns into a null result.
                    horizontal = dummyLayout.GetType().GetNestedType("Orientation", BindingFlags.Public | BindingFlags.NonPublic)?.GetField("Horizontal").GetValue(dummyLayout);
                }
                if (vertical == null)
                {
                    vertical = dummyLayout.GetType().GetNestedType("Orientation", BindingFlags.Public | BindingFlags.NonPublic)?.GetField("Vertical").GetValue(dummyLayout);
                }

                if (top == null)
                {
                    top = dummyLayout.GetType().GetNestedType("Alignment", BindingFlags.Public | BindingFlags.NonPublic)?.GetField("Top").GetValue(dummyLayout);
                }
                if (centerhorizontal == null)
                {
                    centerhorizontal = dummyLayout.GetType().GetNestedType("Alignment", BindingFlags.Public | BindingFlags.NonPublic)?.GetField("CenterHorizontal").GetValue(dummyLayout);
                }

                PropertyInfo po = dummyLayout.GetType().GetProperty("LinearOrientation", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.SetProperty);
                PropertyInfo pa = dummyLayout.GetType().GetProperty("LinearAlignment", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.SetProperty);

                // Alignment is set before orientation in every case. DEFAULT matches no case and
                // returns a LinearLayout with its own defaults; ALIGN_TOP leaves orientation at
                // its default.
                if (po != null && pa != null)
                {
                    switch (type)
                    {
                        case LayoutUtil.LayoutType.ALIGN_TOP_N_ORIENTATION_VERTICAL:
                            {
                                pa.SetValue(dummyLayout, top);
                                po.SetValue(dummyLayout, vertical);
                                break;
                            }
                        case LayoutUtil.LayoutType.ALIGN_TOP_N_ORIENTATOIN_HORIZONATL:
                            {
                                pa.SetValue(dummyLayout, top);
                                po.SetValue(dummyLayout, horizontal);
                                break;
                            }
                        case LayoutUtil.LayoutType.ALIGN_CENTERHORIZONTAL_ORIENTATION_VERTICAL:
                            {
                                pa.SetValue(dummyLayout, centerhorizontal);
                                po.SetValue(dummyLayout, vertical);
                                break;
                            }
                        case LayoutUtil.LayoutType.ALIGN_CENTERHORIZONTAL_ORIENTATION_HORIZONTAL:
                            {
                                pa.SetValue(dummyLayout, centerhorizontal);
                                po.SetValue(dummyLayout, horizontal);
                                break;
                            }
                        case LayoutUtil.LayoutType.ALIGN_TOP:
                            {
                                pa.SetValue(dummyLayout, top);
                                break;
                            }
                    }
                    return dummyLayout;
                }
                else
                {
                    // Reached when either property is missing; the created layout is still
                    // returned at the end.
                    TNLog.E("orientation : " + po + ", alignment : " + pa);
                }
            }
            catch (Exception e)
            {
                TNLog.E(e.Message);
                // Any reflection failure yields null, which SetLayout then assigns as the view's
                // layout.
                dummyLayout = null;
            }
            return dummyLayout;
        }

        /// <summary>
        /// Set the layout alignment of the view.
        /// </summary>
        /// <param name="view">The target View to set the layout alignment</param>
        /// <param name="type">LayoutType includes 6 type which are DEFAULT, ALIGN_TOP_N_ORIENTATION_VERTICAL, ALIGN_TOP_N_ORIENTATOIN_HORIZONATL,
        ///  ALIGN_CENTERHORIZONTAL_ORIENTATION_VERTICAL, ALIGN_CENTERHORIZONTAL_ORIENTATION_HORIZONTAL, and ALIGN_TOP</param>
        /// <code>
        /// using (View view = new View() as View)
        /// {
        ///    // Set the layout alignment of the view.
        ///    LayoutUtil.SetLayout(view, LayoutUtil.LayoutType.ALIGN_TOP);
        /// }
        /// </code>
        /// <since_tizen> 6 </since_tizen>
        public static void SetLayout(Tizen.NUI.BaseComponents.View view, LayoutUtil.LayoutType type)
        {
            if (view == null)
                return;

            try
            {
                PropertyInfo po = view.GetType().GetProperty("Layout", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                if (po != null)
                {
                    // GetDummyLayout runs twice here, so two layouts are built and only the second
                    // is assigned.
                    object o = LayoutUtil.GetDummyLayout(type);
                    po.SetValue(view, LayoutUtil.GetDummyLayout(type));
                }
                else
                {
                    TNLog.E("SetLayout po is null");
                }
            }
            catch (Exception e)
            {
                TNLog.E(e.Message);
            }
        }

        /// <summary>
        /// Execute the Layout of the View. It can be necessary after changing the layout parameter externally when a particular View does not perform a layout.
        /// </summary>
        /// <param name="view">The target View to execute the layout</param>
        /// <code>
        /// using (View view = new View() as View)
        /// {
        ///    // Execute the Layout of the View.
        ///    LayoutUtil.RequestLayout(view);
        /// }
        /// </code>
        /// <since_tizen> 6 </since_tizen>
        public static void RequestLayout(Tizen.NUI.BaseComponents.View view)
        {
            if (view == null)
                return;
            try
            {
                // Unlike SetLayout, this lookup has no Public flag, so a public Layout property is
                // not found and the error branch runs.
                PropertyInfo po = view.GetType().GetProperty("Layout", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetProperty);
                if (po != null)
                {
                    // The layout is read once for the method lookup and again for the call; a null
                    // layout gives a null method and takes the error branch.
                    MethodInfo mi = po.GetValue(view)?.GetType().GetMethod("RequestLayout", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                    if (mi != null)
                    {
                        TNLog.E(mi.ToString());
                        mi.Invoke(po.GetValue(view), null);
                    }
                    else
                    {
                        TNLog.E("RequestLayout mi is null");
                    }
                }
                else
                {
                    TNLog.E("RequestLayout po is null");
                }
            }
            catch (Exception e)
            {
                TNLog.E(e.Message);
            }
        }

        /// <summary>
        /// Set the LayoutingRequired flag if you want to perform the layout of the specific specific View.
        /// </summary>
        /// <param name="view">The target View to set the layouting flag</param>
        /// <param name="flag">boolean flag, it is set as the "view's LayoutingRequired" flag.</param>
        /// <code>
        /// using (View view = new View() as View)
        /// {
        ///    // Set the LayoutingRequired flag.
        ///    LayoutUtil.SetLayoutingRequired(view, true);
        /// }
        /// </code>
        /// <since_tizen> 6 </since_tizen>
        public static void SetLayoutingRequired(Tizen.NUI.BaseComponents.View view, bool flag)
        {
            if (view == null)
                return;

            try
            {
                // Only non-public instance properties are searched; the value is passed as given
                // with no conversion.
                PropertyInfo po = view.GetType().GetProperty("LayoutingRequired", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.SetProperty);
                if (po != null)
                {
                    po.SetValue(view, flag);
                }
                else
                {
                    TNLog.E("SetLayoutingRequired po is null");
                }
            }
            catch (Exception e)
            {
                TNLog.E(e.Message);
            }
        }

        /// <summary>
        /// The View's width or height is calculated and adjusted by setting the normal value.
        /// </summary>
        /// <param name="view">The View to set LayoutHeightSpecificationFixed</param>
        /// <param name="value">LayoutHeightSpecificationFixed</param>
        /// <code>
        /// using (View view = new View() as View)
        /// {
        ///    // The View's width or height is calculated and adjusted by setting the normal value.
        ///    LayoutUtil.SetLayoutHeightSpecificationFixed(view, 10);
        /// }
        /// </code>
        /// <since_tizen> 6 </since_tizen>
        public static void SetLayoutHeightSpecificationFixed(Tizen.NUI.BaseComponents.View view, int value)
        {
            if (view == null)
                return;

            try
            {
                // Only non-public instance properties are searched; the int is passed as given, so
                // the property must accept an int.
                PropertyInfo po = view.GetType().GetProperty("LayoutHeightSpecificationFixed", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.SetProperty);
                if (po != null)
                {
                    po.SetValue(view, value);
                }
                else
                {
                    TNLog.E("SetLayoutHeightSpecificationFixed po is null");
                }
            }
            catch (Exception e)
            {
                TNLog.E(e.Message);
            }
        }

        /// <summary>
        /// Gets the normal value of view's height.
        /// </summary>
        /// <param name="view">The View to get LayoutHeightSpecificationFixed</param>
        /// <returns>Return value of LayoutHeightSpecificationFixed</returns>
        /// <code>
        /// using (View view = new View() as View)
        /// {
        ///    // Get the normal value of view's width.
        ///    int heightFixed = LayoutUtil.GetLayoutHeightSpecificationFixed(view);
        /// }
        /// </code>
        /// <since_tizen> 6 </since_tizen>
        public static int GetLayoutHeightSpecificationFixed(Tizen.NUI.BaseComponents.View view)
        {
            // -1 is the result for a null view, a missing property, a null value or an exception.
            if (view == null)
                return -1;

            try
            {
                PropertyInfo po = view.GetType().GetProperty("LayoutHeightSpecificationFixed", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetProperty);
                if (po != null)
                {
                    if (po.GetValue(view) != null)
                    {
                        // The value is parsed from its text form with the current culture; if
                        // parsing fails the result is 0, not -1.
                        int.TryParse(po.GetValue(view).ToString(), global::System.Globalization.NumberStyles.Integer, global::System.Globalization.CultureInfo.CurrentCulture, out int result);
                        return result;
                    }
                    else
                    {
                        return -1;
                    }
                }
                else
                {
                    TNLog.E("GetLayoutHeightSpecificationFixed po is null");
                }
            }
            catch (Exception e)
            {
                TNLog.E(e.Message);
            }
            return -1;
        }

        /// <summary>
        /// Set the width or height of the View according to the contents.
        /// </summary>
        /// <param name="view">The View to set LayoutWidthSpecificationFixed</param>
        /// <param name="value">LayoutWidthSpecificationFixed</param>
        /// <code>
        /// using (View view = new View() as View)
        /// {
        ///    // Set the width or height of the View according to the contents.
        ///    LayoutUtil.SetLayoutWidthSpecificationFixed(view, 10);
        /// }
        /// </code>
        /// <since_tizen> 6 </since_tizen>
        public static void SetLayoutWidthSpecificationFixed(Tizen.NUI.BaseComponents.View view, int value)
        {
            if (view == null)
                return;

            try
            {
                // Only non-public instance properties are searched; the int is passed as given, so
                // the property must accept an int.
                PropertyInfo po = view.GetType().GetProperty("LayoutWidthSpecificationFixed", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.SetProperty);
                if (po != null)
                {
                    po.SetValue(view, value);
                }
                else
                {
                    TNLog.E("SetLayoutWidthSpecificationFixed po is null");
                }
            }
            catch (Exception e)
            {
                TNLog.E(e.Message);
            }
        }

        /// <summary>
        /// Set the width or height of the View according to the contents.
        /// </summary>
        /// <param name="view">The View to set LayoutWidthSpecificationFixed</param>
        /// <returns>Return value of LayoutWidthSpecificationFixed</returns>
        /// <code>
        /// using (View view = new View() as View)
        /// {
        ///    // Set the width or height of the View according to the contents.
        ///    int widthFixed = LayoutUtil.GetLayoutWidthSpecificationFixed(view);
        /// }
        /// </code>
        /// <since_tizen> 6 </since_tizen>
        public static int GetLayoutWidthSpecificationFixed(Tizen.NUI.BaseComponents.View view)
        {
            // -1 is the result for a null view, a missing property, a null value or an exception.
            if (view == null)
                return -1;

            try
            {
                PropertyInfo po = view.GetType().GetProperty("LayoutWidthSpecificationFixed", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetProperty);
                if (po != null)
                {
                    if (po.GetValue(view) != null)
                    {
                        // The value is parsed from its text form with the current culture; if
                        // parsing fails the result is 0, not -1.
                        int.TryParse(po.GetValue(view).ToString(), global::System.Globalization.NumberStyles.Integer, global::System.Globalization.CultureInfo.CurrentCulture, out int result);
                        return result;
                    }
                    else
                    {
                        return -1;
                    }
                }
                else
                {
                    TNLog.E("GetLayoutWidthSpecificationFixed po is null");
                }
            }
            catch (Exception e)
            {
                TNLog.E(e.Message);
            }
            return -1;
        }

        /// <summary>
        /// Set the width of the view following the contents of the View
        /// </summary>
        /// <param name="view">The View to set LayoutHeightSpecificationAsWrapConent</param>
        /// <code>
        /// using (View view = new View() as View)
        /// {
        ///    // Set the width of the view following the contents of the View
        ///    LayoutUtil.SetLayoutHeightSpecificationAsWrapConent(view);
        /// }
        /// </code>
        /// <since_tizen> 6 </since_tizen>
        public static void SetLayoutHeightSpecificationAsWrapConent(Tizen.NUI.BaseComponents.View view)
        {
            if (view == null)
                return;

            try
            {
                // Despite the summary, this sets the height specification.
                PropertyInfo po = view.GetType().GetProperty("LayoutHeightSpecification", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.SetProperty);
                if (po != null)
                {
                    // -2 is the value this class uses for wrap content; the match parent methods
                    // use -1.
                    po.SetValue(view, -2);
                }
                else
                {
                    TNLog.E("SetLayoutHeightSpecificationAsWrapConent po is null");
                }
            }
            catch (Exception e)
            {
                TNLog.E(e.Message);
            }
        }

        /// <summary>
        /// Sets the width of the view to follow the View in the container.
        /// </summary>
        /// <param name="view">The View to set LayoutHeightSpecificationAsMatchParent</param>
        /// <code>
        /// using (View view = new View() as View)
        /// {
        ///    // Sets the width of the view to follow the View in the container.
        ///    LayoutUtil.SetLayoutHeightSpecificationAsMatchParent(view);
        /// }
        /// </code>
        /// <since_tizen> 6 </since_tizen>
        public static void SetLayoutHeightSpecificationAsMatchParent(Tizen.NUI.BaseComponents.View view)
        {
            if (view == null)
                return;

            try
            {
                // Despite the summary, this sets the height specification.
                PropertyInfo po = view.GetType().GetProperty("LayoutHeightSpecification", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.SetProperty);
                if (po != null)
                {
                    // -1 is the value this class uses for match parent; the wrap content methods
                    // use -2.
                    po.SetValue(view, -1);
                }
                else
                {
                    TNLog.E("SetLayoutHeightSpecificationAsMatchParent po is null");
                }
            }
            catch (Exception e)
            {
                TNLog.E(e.Message);
            }
        }

        /// <summary>
        /// Sets the height of the view following the contents of the view.
        /// </summary>
        /// <param name="view">The View to set LayoutHeightSpecificationAsWrapContent</param>
        /// <code>
        /// using (View view = new View() as View)
        /// {
        ///    // Sets the height of the view following the contents of the view..
        ///    LayoutUtil.SetLayoutWidthSpecificationAsWrapContent(view);
        /// }
        /// </code>
        /// <since_tizen> 6 </since_tizen>
        public static void SetLayoutWidthSpecificationAsWrapContent(Tizen.NUI.BaseComponents.View view)
        {
            if (view == null)
                return;

            try
            {
                // Despite the summary, this sets the width specification.
                PropertyInfo po = view.GetType().GetProperty("LayoutWidthSpecification", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.SetProperty);
                if (po != null)
                {
                    // Same -2 wrap content value as the height version; success is logged at error
                    // level.
                    po.SetValue(view, -2);
                    TNLog.E("SetLayoutWidthSpecification : WrapContent");
                }
                else
                {
                    TNLog.E("SetLayoutWidthSpecificationAsWrapContent po is null");
                }
            }
            catch (Exception e)
            {
                TNLog.E(e.Message);
            }
        }

        /// <summary>
        /// Sets the width of the view to follow the View in the container.
        /// </summary>
        /// <param name="view">The View to set LayoutWidthSpecificationAsMatchParent</param>
        /// <code>
        /// using (View view = new View() as View)
        /// {
        ///    // Sets the width of the view to follow the View in the container..
        ///    LayoutUtil.SetLayoutWidthSpecificationAsMatchParent(view);
        /// }
        /// </code>
        /// <since_tizen> 6 </since_tizen>
        public static void SetLayoutWidthSpecificationAsMatchParent(Tizen.NUI.BaseComponents.View view)
        {
            if (view == null)
                return;

            try
            {
                // The width specification is set here.
                PropertyInfo po = view.GetType().GetProperty("LayoutWidthSpecification", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.SetProperty);
                if (po != null)
                {
                    // Same -1 match parent value as the height version; success is logged at error
                    // level.
                    po.SetValue(view, -1);
                    TNLog.E("SetLayoutWidthSpecification : MatchParent");
                }
                else
                {
                    TNLog.E("SetLayoutWidthSpecificationAsMatchParent po is null");
                }
            }
            catch (Exception e)
            {
                TNLog.E(e.Message);
            }
        }
    }
}
