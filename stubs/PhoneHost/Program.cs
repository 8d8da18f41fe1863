// Stands in for the phone: starts the app as the phone does and then reads the user's commands, one a
// line, from the keyboard or a piped file, until quit or the end of the input.
using System;

namespace WOTAssistant.Stubs.PhoneHost
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var phone = new Phone();
            phone.Start(Array.IndexOf(args, "--fresh") >= 0);
            Console.WriteLine(Phone.Help);
            phone.Print();

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (Console.IsInputRedirected)
                {
                    Console.WriteLine("> " + line);
                }

                if (!phone.Run(line))
                {
                    break;
                }
            }

            phone.Close();
        }
    }
}
