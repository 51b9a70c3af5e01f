/*
 * Defines a console command, Yo, that returns the text "Yo".
 */
using Torrotec.Framework.Console;

namespace DifferentAllergens
{
    public class GameCommand : ICommandClass
    {
        [Command("Yo")]
        public string Yo()
        {
            return string.Format("Yo");
        }
    }
}
