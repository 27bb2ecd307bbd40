/*
 * Exercises the shared singletons of the app and its core layer: translations, progress events,
 * both loggers, device paths and callbacks, lifecycle state, the Spinner list, property
 * notifications, commands and the enum converter. Tests reach the same `Instance` objects, so each
 * one that changes global state puts it back in a `finally` block, and parallel test runs are
 * turned off for the assembly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Command = AppCore.Interfaces.Command;
using AppCore.ModelBase;
using AppCore.Moddels;
using JalroRel;
using StackOrientation = Xamarin.Forms.StackOrientation;
using Xunit;
using CoreLogging = AppCore.Logging;
using LogLevel = AppCore.LogLevel;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace OblatixTests
{
    /// <summary>
    /// Tests run one after another because they share singleton state such as the translation
    /// language, the log files and the storage paths.
    /// </summary>
    public class CoreTests
    {
        [Fact]
        public void TranslationsFollowTheLanguageAndTakeArguments()
        {
            // The default language is German, so the first two lookups expect German text and the
            // `finally` block restores "de" for the other tests.
            var app = App.Instance;
            try
            {
                Assert.Equal("Erneut suchen", app.GetTranslation("ErneutSuchen"));
                // The argument 5 fills the placeholder in the stored template, giving "Aktuell 5
                // Programzeilen".
                Assert.Equal("Aktuell 5 Programzeilen", app.GetTranslation("AktuellXZeilen", new object[] { 5 }));
                app.TranslationLanguage = "en";
                Assert.Equal("Rescan Devices", app.GetTranslation("ErneutSuchen"));
                Assert.Equal("Currently 5 Lines", app.GetTranslation("AktuellXZeilen", new object[] { 5 }));
                app.TranslationLanguage = "fr";
                // "fr" has no table, so every key, with or without arguments, falls back to the
                // fixed text "TransError".
                Assert.Equal("TransError", app.GetTranslation("ErneutSuchen"));
                Assert.Equal("TransError", app.GetTranslation("AktuellXZeilen", new object[] { 5 }));
            }
            finally
            {
                app.TranslationLanguage = "de";
            }
        }

        [Fact]
        public async Task InfoHandsPercentAndMessageToProgressHandlers()
        {
            var seen = new List<string>();
            var logged = new TaskCompletionSource<bool>();
            Info.ProgressHandler handler = (s, e, text) =>
            {
                // The lock guards the list because the handler may run on another thread when
                // logging raises the event.
                lock (seen) seen.Add(e.ProgressPercentage + " " + text);
                if (text == "logged") logged.TrySetResult(true);
            };
            Info.Instance.Progess += handler;
            try
            {
                // 5 of 10 gives 50 percent, and the handler receives it before `RaiseEvent`
                // returns, so `seen[0]` can be checked at once.
                Info.Instance.RaiseEvent("half", 5, 10);
                Assert.Equal("50 half", seen[0]);
                Logging.Instance.LogInfoWithEvent("logged");
                // The 5000 ms delay bounds the wait so a missing event fails the test instead of
                // hanging it.
                Assert.True(await Task.WhenAny(logged.Task, Task.Delay(5000)) == logged.Task);
            }
            finally
            {
                Info.Instance.Progess -= handler;
            }
        }

        [Fact]
        public void BothLoggersKeepLevelAndMessage()
        {
            Logging.Instance.LogWarn("jalro warn");
            // The newest entry is the last one in `LogFile`.
            var jalro = Logging.Instance.LogFile[Logging.Instance.LogFile.Count - 1];
            Assert.Equal((LogLevel.Warning, "jalro warn"), (jalro.Level, jalro.Message));

            CoreLogging.Instance.LogError("core error", new Exception("boom"));
            var core = CoreLogging.Instance.LogFile[CoreLogging.Instance.LogFile.Count - 1];
            // The core logger appends the exception message after " -> ", so "core error" with
            // "boom" becomes "core error -> boom".
            Assert.Equal((LogLevel.Error, "core error -> boom"), (core.Level, core.Message));
        }

        [Fact]
        public void DeviceInfoPathsFollowStoragePathAndFuncsReachTheirCallbacks()
        {
            var calls = new List<string>();
            var info = DeviceInfo.Instance;
            info.StoragePath = "docs";
            // Each file name is joined to `StoragePath` with "/".
            Assert.Equal(new[] { "docs/prov.txt", "docs/SavedLines.json", "docs/Language.txt" },
                new[] { info.StorageSaveProvisioning, info.StorageSaveFilename, info.StorageLanguageFilename });
            info.SetFuncSettings(b => { calls.Add("settings " + b); return true; });
            info.SetFuncWifiScan(b => { calls.Add("scan " + b); return true; });
            info.SetFuncWifiConnect(s => { calls.Add("connect " + s); return true; });
            // The parameterless `FuncSettings` and `FuncWifiScan` hand `true` to the stored
            // callback, which is why the expected entries read "True".
            info.FuncSettings();
            info.FuncWifiScan();
            info.FuncWifiConnect("Oblatix-1");

            var core = AppCore.DeviceInformation.Instance;
            core.StoragePath = "core";
            Assert.Equal(new[] { "core/prov.txt", "core/SavedLines.json", "core/Language.txt" },
                new[] { core.StorageSaveProvisioning, core.StorageSaveFilename, core.StorageLanguageFilename });
            core.SetFuncSettings(b => { calls.Add("core settings " + b); return true; });
            core.SetFuncWifiScan(b => { calls.Add("core scan " + b); return true; });
            core.SetFuncWifiConnect(s => { calls.Add("core connect " + s); return true; });
            core.FuncSettings();
            core.FuncWifiScan();
            core.FuncWifiConnect("Oblatix-2");

            // The list order also proves that each call reached its own callback and not the one
            // set on the other singleton.
            Assert.Equal(new[] { "settings True", "scan True", "connect Oblatix-1",
                "core settings True", "core scan True", "core connect Oblatix-2" }, calls);
        }

        [Fact]
        public void LifecycleSetsIsActive()
        {
            var states = new List<bool>();
            App.Instance.OnStart(); states.Add(App.Instance.IsActive);
            App.Instance.OnSleep(); states.Add(App.Instance.IsActive);
            App.Instance.OnResume(); states.Add(App.Instance.IsActive);
            AppCore.Base.Instance.OnStart(); states.Add(AppCore.Base.Instance.IsActive);
            AppCore.Base.Instance.OnSleep(); states.Add(AppCore.Base.Instance.IsActive);
            AppCore.Base.Instance.OnResume(); states.Add(AppCore.Base.Instance.IsActive);
            // Both classes follow the same rule: start and resume set `IsActive`, sleep clears it.
            Assert.Equal(new[] { true, false, true, true, false, true }, states);
        }

        [Fact]
        public void SpinnerBuildsRangesAndSelects()
        {
            var spinner = new Spinner();
            // A fresh spinner reports value 0 and empty text before any range is built.
            Assert.Equal((0, ""), (spinner.Value, spinner.SelectedText));

            // From 0 to 10 in steps of 5 yields three items: 0, 5 and 10, each formatted with "{0}
            // min".
            spinner.InitRange(0, 10, 5, "{0} min");
            Assert.Equal(new[] { "0 min", "5 min", "10 min" }, Texts(spinner));
            spinner.SelectValue(5);
            Assert.Equal((5, "5 min"), (spinner.Value, spinner.SelectedText));
            // 7 is not one of the items, so the selection is cleared rather than moved to a
            // neighbour.
            spinner.SelectValue(7);
            Assert.Null(spinner.Selected);
            spinner.SelectFirst();
            Assert.Equal((0, "0 min"), (spinner.Value, spinner.SelectedText));

            // List items keep the given order and show the number itself as text.
            spinner.InitRangeByList(new List<int> { 3, 1 });
            Assert.Equal(new[] { "3", "1" }, Texts(spinner));
            spinner.InitRangeByDictionary(new Dictionary<int, string> { { 2, "zwei" } });
            Assert.Equal(new[] { "zwei" }, Texts(spinner));

            // With an item whose value is not an int placed first, `SelectValue(2)` finds nothing
            // even though "zwei" carries 2.
            spinner.ItemsList.Insert(0, new ListItem("x", "not an int"));
            spinner.SelectValue(2);
            Assert.Null(spinner.Selected);
        }

        private static IEnumerable<string> Texts(Spinner spinner)
        {
            return spinner.ItemsList.Select(item => item.Text);
        }

        private class Model : ViewModelBase
        {
            /// <summary>
            /// `Set` also raises change notifications for the extra name "Twice".
            /// </summary>
            public int Number { get { return Get<int>(); } set { Set(value, new[] { "Twice" }); } }
        }

        [Fact]
        public void ViewModelCommandAndConverterFollowTheirRules()
        {
            var model = new Model();
            var raised = new List<string>();
            model.PropertyChanged += (s, e) => raised.Add(e.PropertyName);
            model.Number = 0;
            model.Number = 0;
            model.Number = 2;
            // Three assignments yield exactly these three notifications, with "Twice" raised after
            // "Number".
            Assert.Equal(new[] { "Number", "Number", "Twice" }, raised);

            int runs = 0;
            var command = new Command(() => runs++);
            Assert.True(command.CanExecute(null));
            command.Execute(null);
            Assert.Equal(1, runs);
            // The second delegate decides `CanExecute`; returning false blocks the command.
            Assert.False(new Command(() => { }, () => false).CanExecute(null));

            var converter = new AppCore.EnumValueConverter();
            // The parameter names an enum member; `Convert` reports whether the value equals it.
            Assert.Equal(true, converter.Convert(StackOrientation.Horizontal, typeof(bool), "Horizontal", null));
            Assert.Equal(false, converter.Convert(StackOrientation.Vertical, typeof(bool), "Horizontal", null));
            Assert.Equal(StackOrientation.Vertical, converter.ConvertBack(true, typeof(StackOrientation), "Vertical", null));
            // `ConvertBack` parses the parameter as a member of the target enum and yields null
            // for a name that does not exist.
            Assert.Null(converter.ConvertBack(true, typeof(StackOrientation), "Diagonal", null));
        }
    }
}
