using System;

namespace TALMEVIO.CommandLine
{
    public class PromptHelper
    {
        /// <summary>
        /// Prompts for yes or no confirmation.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <returns></returns>
        public static bool PromptYesOrNoConfirmation(string message)
        {
            // Loops until an accepted answer; "n" is accepted for no but "y" is not accepted for
            // yes.
            while (true)
            {
                Console.Write($"{message} [yes|no]? ");
                // End of input gives null, which is treated as no, so prompting stops once input
                // is exhausted.
                string? response = Console.ReadLine()?.ToLower();
                if (!string.IsNullOrEmpty(response) && response == "yes")
                {
                    return true;
                }

                if (response == null || response == "n" || response == "no")
                {
                    return false;
                }

                Console.WriteLine("Invalid Response: " + response);
                Console.WriteLine("Valid responses = 'yes' or 'no'");
            }
        }
    }
}
