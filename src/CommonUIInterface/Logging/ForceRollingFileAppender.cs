using log4net.Appender;

namespace CommonUIInterface.Logging
{
    /// <summary>
    /// Ausführungs-Override für ROllingFileAppender, welches ein Rollen bei der nächsten Ausführung erzwingt; auch bei einer manuellen Setzung von rollBeforeNextAppend nach der Konfiguration der Logger
    /// <see cref="RollingFileAppender"/>
    /// </summary>
    public class ForceRollingFileAppender : RollingFileAppender
    {
        /// <summary>
        /// Only sets the flag; the roll happens at the next append.
        /// </summary>
        public void Roll()
        {
            rollBeforeNextAppend = true;
        }

        /// <summary>
        /// Force-Roll-property; Nullt sich selber nach rollBeforeAppend ab
        /// </summary>
        public bool rollBeforeNextAppend { get; set; }        

        protected override void AdjustFileBeforeAppend()
        {
                        // Closes the file before renaming the backups, then opens a fresh file
                        // without appending. The flag is cleared afterwards, so each request rolls
                        // once.
                        if (rollBeforeNextAppend)
                {
                                  CloseFile();
                                  RollOverRenameFiles(this.File);
                                  SafeOpenFile(this.File, false);
                                  rollBeforeNextAppend = false;
                }
                else
                {
                                  base.AdjustFileBeforeAppend();
                }
        }
    }
}
