/*
 * A step indicator that keeps its preset's list of step views in line with TotalStep and restyles
 * them as the current step moves. UpdatePageImages creates or disposes steps when the count
 * differs, then lays them out and calls UpdateStep. UpdateStep focuses the current step. Moving
 * forward, it marks each passed step checked, or disabled if SetSkipSteps flagged it; moving back,
 * it resets the steps left behind to normal. previousStep records the last step applied, so
 * repeated calls with the same step change nothing.
 */
using System;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    internal class StepIndicatorComponentArea01 : PaginationBase
    {
        /// <summary>
        /// Skip flag per step index, reallocated whenever its length no longer equals TotalStep.
        /// </summary>
        bool[] SkipSteps = null;
        /// <summary>
        /// The typed preset, set in Initialize and cleared after base disposal.
        /// </summary>
        private CStepIndicator01ComponentArea componentAreaPreset = null;

        public StepIndicatorComponentArea01(string preset = "C_StepIndicator_01_ComponentArea") : base(preset)
        {
            Initialize();
        }

        /// <summary>
        /// It is disposed. When called by the user, it is called by destructor and Dispose function. When it is called by system, it is called only Dispose function.
        /// </summary>
        /// <param name="type">type is indicating it is called by user or system.</param>
        protected override void Dispose(DisposeTypes type)
        {
            if (disposed)
            {
                return;
            }

            if (type == DisposeTypes.Explicit)
            {
            }

            base.Dispose(type);

            componentAreaPreset = null;

        }

        internal override void UpdatePageImages()
        {
            if (componentAreaPreset.Steps.Count == TotalStep)
            {
                // Do nothing
            }
            else
            {
                if (componentAreaPreset.Steps.Count < TotalStep)
                {
                    // Creates TotalStep - Count new steps; for example, going from 3 to 5 creates
                    // 2.
                    for (int i = componentAreaPreset.Steps.Count + 1; i <= TotalStep; i++)
                    {
                        componentAreaPreset.CreateStep();
                    }
                }
                else
                {
                    if (CurrentStep >= TotalStep)
                    {
                        // Clamps the current step first, so it still points at a step that
                        // survives the shrink.
                        CurrentStep = TotalStep - 1;
                    }

                    //Remove StepImage from StepImages list. Delete removed step via Unparent() and Disopose()
                    foreach (var step in componentAreaPreset.Steps.GetRange(TotalStep, componentAreaPreset.Steps.Count - TotalStep))
                    {
                        step.Unparent();
                        step.Dispose();
                    }
                    componentAreaPreset.Steps.RemoveRange(TotalStep, componentAreaPreset.Steps.Count - TotalStep);
                }

                // Layout and step styling are refreshed only when the count changed.
                UpdateLayout();
                UpdateStep();
            }
        }

        internal override void UpdateStep()
        {
            if (previousStep == CurrentStep)
            {
                //Do nothing
            }
            else
            {
                if (CheckStepValue(CurrentStep))
                {
                    componentAreaPreset.SetFocused(componentAreaPreset.Steps[CurrentStep]);
                }

                if (previousStep < CurrentStep)
                {
                    // Going forward covers previousStep up to, but not including, CurrentStep; for
                    // example, 1 to 4 styles steps 1, 2 and 3.
                    for (int i = previousStep; i < CurrentStep; i++)
                    {
                        if (CheckStepValue(i))
                        {
                            if (!IsSkipStep(i))
                                componentAreaPreset.SetChecked(componentAreaPreset.Steps[i]);
                            else
                                componentAreaPreset.SetDisabled(componentAreaPreset.Steps[i]);
                        }
                    }
                }
                else
                {
                    // Going back resets every step above CurrentStep, down from previousStep, to
                    // normal, and clears a skip flag for each when the array is long enough.
                    for (int i = previousStep; i > CurrentStep; i--)
                    {
                        if (CheckStepValue(i))
                        {
                            componentAreaPreset.SetNormal(componentAreaPreset.Steps[i]);
                            if (SkipSteps != null)
                            {
                                if (SkipSteps.Length > i - 1)
                                    SkipSteps[i - 1] = false;
                            }
                        }
                    }
                }

                // Update PrevStep
                previousStep = CurrentStep;
            }
        }

        /// <summary>
        /// Flags indices startIndex to startIndex + range - 1. A fresh array, with all previous
        /// flags lost, is made when none exists or TotalStep changed. The method stops at the first
        /// index at or past TotalStep and logs it, keeping the flags already set; for example,
        /// start 3, range 2 and total 4 set index 3 and then stop.
        /// </summary>
        internal void SetSkipSteps(int startIndex, int range = 1)
        {
            //"range" could be range of array. Gap could be Max 3 with ease of multi-component support
            if (SkipSteps == null || (TotalStep != SkipSteps.Length))
            {
                SkipSteps = new bool[TotalStep];
            }
            for (int i = 0; i < range; i++)
            {
                if (startIndex + i >= TotalStep)
                {
                    FluxLogger.FatalP("Index is exceeded step range, startIndex:%d1, totalStep:%d2", startIndex, TotalStep);
                    return;
                }
                SkipSteps[startIndex + i] = true;
            }
        }

        private void Initialize()
        {
            // Throws if the preset built by the base class is not a CStepIndicator01ComponentArea,
            // so later members can use componentAreaPreset without a null check.
            componentAreaPreset = preset as CStepIndicator01ComponentArea;
            if(componentAreaPreset == null)
            {
                throw new ArgumentNullException($"preset was wrong : {preset}");
            }
        }
        private bool IsSkipStep(int step)
        {
            // Returns false when there is no array or the index lies beyond it.
            if(SkipSteps!= null)
            {
                if(SkipSteps.Length > step)
                {
                    return SkipSteps[step];
                }
            }
            return false;
        }
    }
}
