/*
 * Supplies a voice-interaction handler whose application state is always CheckShow; it is created
 * lazily on the first Instance call and reused afterwards.
 */
using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.VoiceInteraction;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    public class FSVoiceInteraction : VoiceInteractionHandler
    {
        private static FSVoiceInteraction instance;

        public FSVoiceInteraction()
        {
        }

        ~FSVoiceInteraction()
        {
        }

        protected override VoiceApplicationState AppState()
        {
            return VoiceApplicationState.CheckShow;
        }

        /// <summary>
        /// If construction throws, the error is logged and null is returned; the next call tries
        /// again.
        /// </summary>
        public static FSVoiceInteraction Instance()
        {
            if (instance == null)
            {
                try
                {
                    instance = new FSVoiceInteraction();
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                }
            }
            return instance;
        }
    }
}
