/*
 * Console command class with one command, "Yo", which returns the text "Yo".
 */
namespace PreventCrossContamination
{
    using Torrotec.Framework.Console;

    public class GameCommand : ICommandClass
    {
        #region Public Methods

        [CommandAttribute("Yo")]
        public string Yo()
        {
            return string.Format("Yo");
        }

        #endregion Public Methods
    }
}
