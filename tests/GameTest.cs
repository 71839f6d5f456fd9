// Every test boots the game as the host does: a clean engine, an empty data folder, one test at a time.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using GarderenHost;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Garderen.Tests
{
    /// <summary>
    /// Tests share the headless engine and static state, so the assembly runs them one at a time.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        /// <summary>
        /// A fresh folder per test instance, so no save carries from one test to the next; Dispose
        /// deletes it.
        /// </summary>
        protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "garderen-test-" + Guid.NewGuid().ToString("N"));

        protected GameHost Host;

        protected GameTest()
        {
            // Clears statics a previous test left before this one boots.
            ResetStatics();
        }

        protected string Boot(bool debug = false)
        {
            // NOTE: Unity seeds its random numbers at start; tests seed them alike, so that a run can be repeated.
            UnityEngine.Random.InitState(7);
            Host = new GameHost(DataPath, debug);
            return Host.Boot();
        }

        protected string Run(string command)
        {
            return Host.Execute(command);
        }

        // NOTE: A first start played through: the intro, then the welcome, profile and first quest dialogs.
        protected void StartMarket(bool debug = false)
        {
            Boot(debug);
            for (int i = 0; i < 3; i++)
            {
                Run("tap NextButton");
            }
            Run("wait 3");
            for (int i = 0; i < 3; i++)
            {
                Run("tap ButtonOk");
            }
        }

        // NOTE: The first start played into the bare market: the first quest dialog, 1.5 s after the profile, closed too.
        protected void StartBareMarket(bool debug = false)
        {
            StartMarket(debug);
            Run("wait 1");
            Run("tap ButtonOk");
        }

        protected string Cheat(string cheat)
        {
            // Return opens the cheat console; the answer returned is that to the typed cheat.
            Run("key Return");
            return Run("type " + cheat);
        }

        protected static Market Market
        {
            get { return GameManager.GetInstance().Market; }
        }

        protected static int Money
        {
            get { return Value(Currency.MONEY); }
        }

        protected static int Value(Currency currency)
        {
            return CashManager.GetInstance().GetValue(currency);
        }

        // NOTE: Runs the game a second at a time until done, for at most the seconds given; whether it is done.
        protected static bool RunUntil(Func<bool> done, int seconds)
        {
            // Done is checked before each second; with 0 seconds it is only checked once.
            for (int i = 0; i < seconds && !done(); i++)
            {
                Headless.Run(1f);
            }
            return done();
        }

        // NOTE: Quits the game (it saves) and starts it again in a new "process": a clean engine and fresh statics; the
        // start's screen is returned and its welcome-back dialog closed (back key). Without quit the process dies (a
        // crash): only what the game saved before is there.
        protected string Restart(bool quit = true)
        {
            if (quit)
            {
                Run("quit");
            }
            Headless.Reset();
            ResetStatics();
            string screen = Boot();
            // Escape only when the welcome-back dialog is the one shown.
            if (DialogManager.GetInstance()[DialogManager.DIALOG_TYPE_NORMAL] is UIDialogLukas && DialogManager.GetInstance().IsDialogShown(DialogManager.DIALOG_TYPE_NORMAL))
            {
                Run("key Escape");
            }
            return screen;
        }

        // NOTE: A new process would start without the game's plain singletons and static caches.
        private static void ResetStatics()
        {
            // Open generic types are skipped: reading their static fields throws.
            foreach (var type in typeof(GameManager).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
            {
                foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    // const and readonly fields are left as they are.
                    if (field.IsLiteral || field.IsInitOnly)
                    {
                        continue;
                    }
                    // A static of the type's own type is taken as its singleton and set to null.
                    if (field.FieldType == type)
                    {
                        field.SetValue(null, null);
                    }
                    else if (field.GetValue(null) is IList list && !list.IsFixedSize)
                    {
                        // Growable lists are emptied; arrays are fixed size and keep their
                        // contents.
                        list.Clear();
                    }
                }
            }
        }

        public void Dispose()
        {
            // The engine is reset first, then the data folder is deleted with all it holds.
            Headless.Reset();
            if (Directory.Exists(DataPath))
            {
                Directory.Delete(DataPath, true);
            }
        }
    }
}
