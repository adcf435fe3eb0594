/*
 * Opens the application's HTML help in a browser. CallHelp looks for index.html in the help folder
 * given by IAppFolder. If it exists, it starts the browser executable chosen by
 * GetDefaultBrowserPath with the quoted file path, and starts the file path directly if that
 * fails. If it is missing, the error is logged and a localized message is shown. The i18n manager
 * and message provider are resolved through the service locator only on first use.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Reflection;
using CommonUIInterface.Help;
using CommonAdministrativeInterface.Settings;
using System.Diagnostics;
using System.IO;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using CommonUIInterfaces.UiMessages;
using log4net;

namespace DeviceUtility.Help;

/// <summary>
/// Class HelpManager.
/// Implements the <see cref="CommonUIInterface.Help.IHelpManager" />
/// </summary>
/// <seealso cref="CommonUIInterface.Help.IHelpManager" />
[Export(typeof(IHelpManager))]
public class HelpManager : IHelpManager
{
    #region Private Fields
    private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    #endregion

    #region Import Properties
    [Import]
    private IAppFolder _appFolder;

    #endregion

    #region Protected Fields

    /// <summary>The _i18n manager</summary>
    protected Lazy<Ii18nManager> _i18nManager = new(() => ServiceLocator.Current.GetInstance<Ii18nManager>());

    /// <summary>The _msg provider</summary>
    protected Lazy<IMsgProvider> _msgProvider = new(() => ServiceLocator.Current.GetInstance<IMsgProvider>());
    #endregion

    #region Implementation of IHelpManager

    /// <summary>
    /// Calls the help.
    /// </summary>
    /// <param name="topic">The topic.</param>
    public void CallHelp(string topic)
    {
        var indexHtmlFile = Path.Combine(_appFolder.HelpFolder, "index.html");

        if (File.Exists(indexHtmlFile))
        {
            var browserPath = GetDefaultBrowserPath();

            if (!string.IsNullOrEmpty(browserPath))
            {
                try
                {
                    // The path is wrapped in quotes so a help folder containing spaces reaches the
                    // browser as one argument.
                    Process.Start(browserPath, "\"" + indexHtmlFile + "\"");
                }
                catch (Win32Exception e)
                {
                    // If the browser executable cannot be started, the error is logged and the
                    // help file path itself is started instead.
                    Log.Error(e, e);
                    Process.Start(indexHtmlFile);
                }
            }
            else
            {
                Process.Start(indexHtmlFile);
            }
        }
        else
        {
            Log.Error("Help file 'index.html' not found!");

            // The text comes from key lblHelpFilesNotFound in the ShellModule resource dictionary,
            // and 'as string' yields null if that entry is not a string.
            var message = _i18nManager.Value.GetResourceDictionary("ShellModule")["lblHelpFilesNotFound"] as string;
            _msgProvider.Value.ShowMsg(message, ErrorLevelEnum.Error);
        }
    }

    private string GetDefaultBrowserPath()
    {
        var res = "iexplore.exe";

        // This reads the current user's chosen http handler; if the key or its Progid value is
        // missing, the default set above is returned.
        using (var userChoiceKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\Shell\Associations\UrlAssociations\http\UserChoice"))
        {
            if (userChoiceKey != null)
            {
                var progId = userChoiceKey.GetValue("Progid");

                if (progId != null)
                {
                    // The ProgId is lower-cased and tested for substrings in this order, so a
                    // ProgId such as ChromeHTML becomes chromehtml and maps to chrome.exe. A
                    // ProgId matching none keeps the default, and bare executable names are
                    // returned for Process.Start to resolve.
                    var value = progId.ToString().ToLower();

                    if (value.Contains("chrome"))
                    {
                        res = "chrome.exe";
                        return res;
                    }
                    if (value.Contains("firefox"))
                    {
                        res = "firefox.exe";
                        return res;
                    }
                    if (value.Contains("safari"))
                    {
                        res = "safari.exe";
                        return res;
                    }
                    if (value.Contains("opera"))
                    {
                        res = "opera.exe";
                        return res;
                    }
                    if (value.Contains("msedge"))
                    {
                        res = "msedge.exe";
                        return res;
                    }
                }
            }
        }

        return res;
    }
    #endregion
}
