using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.SignLanguage;
using Xunit;

namespace Remote.Tests
{
    // The avatar service runs on its C stand-in (stubs/native/libsignlanguage-api.c), which answers
    // before each call returns.
    public class SignLanguageTests
    {
        [Fact]
        public void ModelsListTheServiceCatalogue()
        {
            var models = SignLanguage.Instance.Models;

            Assert.Equal(new[] { "Anna", "Ben" }, models.Select(m => m.Name));
            Assert.Equal(2u, models[1].Id);
        }

        [Fact]
        public void DownloadReportsStartedThenCompletedOrFailedForAnUnknownModel()
        {
            var events = new List<SignlanguageResourceUpdateEvent>();

            SignLanguage.Instance.DownloadModelAsync(2, e => events.Add(e));
            SignLanguage.Instance.DownloadModelAsync(99, e => events.Add(e));

            Assert.Equal(new[] { SignlanguageResourceUpdateEvent.STARTED, SignlanguageResourceUpdateEvent.COMPLETED,
                                 SignlanguageResourceUpdateEvent.STARTED, SignlanguageResourceUpdateEvent.FAILED }, events);
        }

        [Fact]
        public void AvatarIsShownAndHidden()
        {
            var sl = SignLanguage.Instance;
            sl.Visible = 1;
            Assert.Equal(1, sl.Visible);

            SignlanguageResult? result = null;
            sl.SetVisibleAsync(0, r => result = r);

            Assert.Equal(SignlanguageResult.SUCCESS, result);
            Assert.Equal(0, sl.Visible);
        }

        [Fact]
        public void SayingTextNeedsAnActiveAvatar()
        {
            var sl = SignLanguage.Instance;
            var results = new List<SignlanguageResult>();
            sl.SetActiveAsync(ActiveStatus.ACTIVE_OFF, r => results.Add(r));
            sl.SayAsync("hello", 0, r => results.Add(r));

            sl.SetActiveAsync(ActiveStatus.ACTIVE_ON, r => results.Add(r));
            sl.SayAsync("hello", 0, false, r => results.Add(r));

            Assert.Equal(new[] { SignlanguageResult.SUCCESS, SignlanguageResult.ERROR_CLIENT_NO_MENU_ACTIVE,
                                 SignlanguageResult.SUCCESS, SignlanguageResult.SUCCESS }, results);
        }

        [Fact]
        public void DisposeFreesTheInstance()
        {
            var first = SignLanguage.Instance;
            first.Dispose();

            Assert.NotSame(first, SignLanguage.Instance);
        }
    }
}
