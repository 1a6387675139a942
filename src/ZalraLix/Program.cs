/*
 * Starts the application. It prepares WinForms and serialization, shows a splash screen on its own
 * thread while the sound engine initialises, and reads one optional command-line argument. It then
 * shows the main form and runs the render loop until that loop exits. Errors from the run are
 * logged and shown by type, and graphics are shut down in every case. After a normal exit a nag
 * screen appears if the license check fails.
 */
using System;
using ZalraLix.UI;
using System.Windows.Forms;
using SlimEngine;
using SlimDX;
using ZalraLix.Effect_Simulation;
using System.Threading;
using SlimDX.Direct3D9;
using System.Reflection;
using System.Security;
using System.Security.Permissions;
using PyroSoundLib;
using SlimEngine.Tools;
using System.IO;

namespace ZalraLix
{
   static class Program
   {
      /// <summary>
      /// Der Haupteinstiegspunkt für die Anwendung.
      /// </summary>
      [STAThread]
      static void Main(string[] args)
      {
         Application.EnableVisualStyles();
         Application.SetCompatibleTextRenderingDefault(false);

         SerializeHelper.executingAssembly = Assembly.GetExecutingAssembly();

         Form1 form1 = new Form1();

         try
         {
            ThreadStart tsplash = new ThreadStart(delegate()
            {
               SplashScreen2 sscreen = new SplashScreen2();
               sscreen.Show();
               Application.Run(sscreen);
            });
            Thread splash = new Thread(tsplash);
            splash.Start();

            // Security or access errors during sound engine initialisation show an administrator
            // message, and startup continues.
            form1.mode = PyroSoundEngine.Init(Assembly.GetExecutingAssembly().GetName().Version);
         }


         catch (SecurityException e)
         {
            UI.ErrorHandler.ShowNotAdminError(e);

         }
         catch (UnauthorizedAccessException e)
         {
            UI.ErrorHandler.ShowNotAdminError(e);
         }
        

         try
         {
            try
            {
               // Only a single argument is examined: either a flag or a path ending in .fws (a
               // show) or .fwe (an effect). A flag also goes through the extension check and does
               // not match it.
               if (args.Length == 1)
               {
                  if (args[0] == "-nographics")
                  {
                     form1.ShowGraphics = false;
                  }
                  else if (args[0] == "-benchmark")
                  {
                     form1.BenchmarkMode = true;
                  }


                  string path = args[0].Trim();
                  string filetype1 = ".fws";
                  string fileEffect = ".fwe";
                  // Skips arguments shorter than the extension so Substring stays in range. Both
                  // extensions have four characters, so this covers the second check too.
                  if ((path.Length - filetype1.Length) >= 0)
                     if (path.Substring(path.Length - filetype1.Length, filetype1.Length).Contains(filetype1))
                     {
                        form1.ShowShowLoadErrors = true;
                        form1.ShowToLoad = path;
                        form1.RememberShowFilename = true;
                     }
                     else if (path.Substring(path.Length - fileEffect.Length, fileEffect.Length).Contains(fileEffect))
                     {
                        form1.EffectToLoad = path;

                     }
               }
               form1.args = args;
               form1.Show();

               // Blocks until the framework's loop ends.
               new Framework(form1, form1).Run();
            }
            catch (Exception ee)
            {
               ErrorHandler.LogException(ee);
               // Logs every error and rethrows it so the outer handlers can show a message that
               // matches its type.
               throw;
            }
         }
         catch (FileNotFoundException fe)
         {
            ErrorHandler.ShowError("Cannot load required file " + fe.FileName, fe);
            return;
         }
         catch (OutOfMemoryException)
         {
            ErrorHandler.ShowMemoryError();
            return;
         }
         catch (Direct3D9Exception m)
         {
            int result = m.ResultCode.Code;
            ErrorHandler.ShowError(m);
            return;
         }
         catch (Exception e)
         {
            ErrorHandler.ShowError("Global Error. Please report this to " +
               GlobalSettings.MailAddress +
               " - thank you!", e);
            return;
         }

         finally
         {
            // Runs on a normal exit and after each catch, including the catches that return.
            SlimGraphics.Shutdown();
         }

         // Reached only when the run ended without an exception, since every catch returns.
         if (!LicenseValidator.IsValid(BaseForm.license))
         {
            Thread tnag = new Thread(delegate()
            {
               NagScreen nag = new NagScreen();
               if (!PyroSoundEngine.ThreadedLoading)
               {
                  nag.Text = "Sorry, your trial period has expired.";
               }
               nag.ShowDialog();
            });
            tnag.Start();
         }
      }
   }
}
