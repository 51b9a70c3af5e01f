/*
 * A console command that answers with a fixed string.
 */
using Torrotec.Framework.Console;

namespace HACCPExplain
{
    public class GameCommand : ICommandClass
    {
        [Command("Yo")]
        public string Yo()
        {
            return $"Yo";
        }
    }
}
