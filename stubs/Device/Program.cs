// Plain stand-in for the phone: does Android's part of starting the app (creates the head's
// MainLauncher activity, calls OnCreate and OnStart), runs the main thread's posted work
// (Looper.MainLooper), shows the screen as text and reads taps from standard input. Not a renderer.
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.OS;

namespace Device
{
    internal static class Program
    {
        private const string Help = "commands: tap N | type N text | toggle N | pick N [item] | scroll N [up] | back | quit";

        private static void Main()
        {
            SynchronizationContext.SetSynchronizationContext(new LooperContext());
            Start();
            var screen = new Screen();
            while (true)
            {
                Try(() => Settle(screen));
                Try(screen.Print);
                Console.WriteLine(Help);
                Console.Write("> ");
                string line = Console.ReadLine();
                if (Console.IsInputRedirected)
                {
                    Console.WriteLine(line);
                }
                if (line == null || line.Trim() == "quit")
                {
                    return;
                }
                Try(() =>
                {
                    Looper.MainLooper.RunPending();
                    screen.Do(line.Trim());
                });
            }
        }

        /// <summary>
        /// Android's part: the activity marked MainLauncher = true is created, then OnCreate(null)
        /// and OnStart() run.
        /// </summary>
        private static void Start()
        {
            Type type = Assembly.Load("BitRateCalculator.Droid").GetTypes()
                .Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            var activity = (Activity)Activator.CreateInstance(type);
            typeof(Activity).GetMethod("OnCreate", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(activity, new object[] { null });
            typeof(Activity).GetMethod("OnStart", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(activity, null);
        }

        /// <summary>
        /// Runs posted work until the main looper stays idle for 300 ms and the shown page's
        /// IsLoadingResults is not true, at most two minutes.
        /// </summary>
        private static void Settle(Screen screen)
        {
            DateTime end = DateTime.UtcNow.AddMinutes(2);
            do
            {
                Looper.MainLooper.RunPending();
                screen.Appear();
            }
            while ((Looper.MainLooper.WaitForWork(300) || screen.IsLoading()) && DateTime.UtcNow < end);
        }

        /// <summary>
        /// An exception, from the app or a mistyped command, is printed and the phone goes on.
        /// </summary>
        private static void Try(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null)
                {
                    e = e.InnerException;
                }
                Console.WriteLine("[error] " + e.GetType().Name + ": " + e.Message);
            }
        }

        /// <summary>
        /// Continuations of awaits on the main thread go back to the main looper, as on Android.
        /// </summary>
        private sealed class LooperContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state)
            {
                Looper.MainLooper.Post(() => d(state));
            }
        }
    }
}
