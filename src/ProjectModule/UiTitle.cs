/*
 * Supplies the window title: a fixed application name, followed by the project file name in
 * parentheses when a project path is set.
 */
using Prism.Mvvm;



using System.ComponentModel.Composition;

using System.IO;






namespace ProjectModule

{
    [Export(typeof(CommonUIInterface.UiTitle.IUiTitle))]

    public class UiTitle : BindableBase, CommonUIInterface.UiTitle.IUiTitle

    {

        private string projectPath;



        public string Title

        {

            get

            {

                string retVal;

                if (!string.IsNullOrEmpty(this.ProjectPath))

                {

                    // Only the last path segment is shown, so a path ending in line1.proj gives
                    // the name followed by (line1.proj).
                    retVal = string.Format("Machine Studio ({0})", Path.GetFileName(this.ProjectPath));

                }

                else

                {

                    retVal = "Machine Studio";

                }



                return retVal;

            }

        }



        public string ProjectPath

        {

            get { return this.projectPath; }

            set

            {

                this.projectPath = value;

                // Title is derived from the path, so Title is the property whose change is
                // announced.
                RaisePropertyChanged(nameof(Title));

            }

        }

    }

}
