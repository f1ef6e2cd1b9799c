/*
 * Reads commands from standard input, one per line, and runs each against a single Scene. After
 * each command it prints any reply the command returns, then the status line. A blank line is
 * skipped without output. Input stops at end of stream or at quit. A malformed command prints the
 * help text, and the status is still printed after it.
 */
using System;
using Dorletra.Application;

namespace Example
{
    /// <summary>
    /// Starts the game and plays it from typed commands, one a line, printing the status after each.
    /// </summary>
    public static class Program
    {
        public const string Help = "commands: frames N | tap STATE | pause | resume | close | drag DX | select BALL|PLATE ID | mode NORMAL|ENDLESS | quit";

        public static void Main(string[] args)
        {
            Scene scene = new Scene();
            scene.Frames(1);
            Console.WriteLine(Help);
            Console.WriteLine(scene.Status());

            string line;
            // ReadLine returns null at the end of input, and that ends the loop the same way quit
            // does.
            while ((line = Console.ReadLine()) != null)
            {
                // Runs of spaces count as one separator because empty entries are dropped, so "
                // frames   10 " is read as the two words frames and 10.
                string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                {
                    continue;
                }
                if (words[0] == "quit")
                {
                    break;
                }
                // int.Parse and float.Parse raise FormatException, Enum.Parse and the default case
                // raise ArgumentException, and a missing argument such as a bare "frames" raises
                // IndexOutOfRangeException. All three print the help. Any other exception is not
                // caught and ends the program.
                try
                {
                    string answer = Run(scene, words);
                    if (answer != null)
                    {
                        Console.WriteLine(answer);
                    }
                }
                catch (Exception exception) when (exception is FormatException || exception is ArgumentException || exception is IndexOutOfRangeException)
                {
                    Console.WriteLine("? " + Help);
                }
                Console.WriteLine(scene.Status());
            }
        }

        private static string Run(Scene scene, string[] words)
        {
            Controller controller = scene.controller;
            switch (words[0])
            {
                case "frames":
                    scene.Frames(int.Parse(words[1]));
                    return null;
                case "tap":
                    // Enum names match regardless of case, so "tap game" enters GAME. Enum.Parse
                    // also accepts a number, so "tap 2" does too. ChangeState runs from any
                    // current state.
                    controller.ChangeState(Enum.Parse<Controller.State>(words[1], true));
                    return null;
                case "pause":
                    controller.Pause();
                    return null;
                case "resume":
                    // pause goes straight to the controller. resume goes through the scene, which
                    // closes the pause popup instead when that popup is created.
                    scene.Resume();
                    return null;
                case "close":
                    return scene.Close() ? null : "no popup is open";
                case "drag":
                    // Invariant culture means "1.5" is read with a dot whatever the machine's
                    // locale.
                    scene.Drag(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
                    return null;
                case "select":
                    // Selection is refused unless the controller is in STORE. When Select returns
                    // false, the reply reports the item as locked.
                    if (controller.state != Controller.State.STORE)
                    {
                        return "the store is not open (tap STORE)";
                    }
                    Item.Type type = Enum.Parse<Item.Type>(words[1], true);
                    return controller.controllers.store.Select(type, int.Parse(words[2])) ? "selected " + type + " " + words[2] : type + " " + words[2] + " is locked";
                case "mode":
                    controller.environment.ChangeGameType(Enum.Parse<Counter.GameType>(words[1], true));
                    return null;
                default:
                    throw new ArgumentException(words[0]);
            }
        }
    }
}
