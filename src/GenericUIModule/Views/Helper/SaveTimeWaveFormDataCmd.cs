/*
 * Command that writes a TimeData's samples to a text file the user picks. Running it shows a save
 * dialog filtered to .sample files. It then writes a dashed header with the sample frequency and
 * sample count, followed by one sample per line with nine decimals. Success, or the exception
 * message on failure, is reported through the IMsgProvider from the service locator.
 */
using BsonParser;
using CommonServiceLocator;
using CommonUIInterfaces.UiMessages;
using Microsoft.Win32;
using Prism.Commands;
using System;
using System.IO;

namespace GenericUIModule.Views.Helper;

public class SaveTimeWaveFormDataCmd : DelegateCommand<TimeData>
{
    public SaveTimeWaveFormDataCmd() : base(SaveTimeWaveFormData)
    {
    }

    private static void SaveTimeWaveFormData(TimeData timeData)
    {
        // Resolved before the try, so a failure to resolve it is not caught by the handler below.
        var msgService = ServiceLocator.Current.GetInstance<IMsgProvider>();
        try
        {
            var saveFileDialog = new SaveFileDialog
            {
                Filter = "Sample|*.sample"
            };
            // ShowDialog returns a nullable bool, so a cancelled or closed dialog writes nothing
            // and shows no message.
            if (saveFileDialog.ShowDialog() == true)
            {
                var sw = new StreamWriter(saveFileDialog.FileName);
                sw.WriteLine("---------------------------------");
                sw.WriteLine("SampleFreq: {0}", timeData.SampleFreq);
                sw.WriteLine("NoOfSample: {0}", timeData.NoOfSample);
                sw.WriteLine("---------------------------------");
                foreach (var sample in timeData.Samples) sw.WriteLine("{0:0.000000000}", sample);
                sw.Flush();
                sw.Close();
                msgService.ShowMsg("Samples Saved", ErrorLevelEnum.Info);
            }
        }
        catch (Exception ex)
        {
            msgService.ShowMsg("Error while saving samples: " + ex.Message, ErrorLevelEnum.Error);
        }
    }
}
