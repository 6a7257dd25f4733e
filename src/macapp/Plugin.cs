/*
 * Reads href, codebase, u and p from a query string, resolves href against codebase and opens or
 * reuses the shared browser window on the UI scheduler. The calling thread then blocks until that
 * UI work has finished, whether it succeeded or showed an error. Nothing opens unless href and
 * codebase each appear exactly once.
 */
using System;
using AppKit;
using Foundation;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Threading;

namespace macapp
{
    public class Plugin
    {
        public static void _main(string query, TaskScheduler _uiScheduler, NSObject _nsobject)
        {
            // Plus signs become spaces, and a trailing & is added so the last parameter also ends
            // in the delimiter the patterns require; a blank query yields "" and opens nothing.
            string cleanedQuery = string.IsNullOrWhiteSpace(query) ? "" : query.Replace("+", " ").Trim() + "&";
            
            string[] parts = Regex.Split(cleanedQuery, @"[\&?|\??](?i)href=([^\&]*)[\&?]");
            string[] base_part = Regex.Split(cleanedQuery, @"[\&?|\??](?i)codebase=([^\&]*)[\&?]");
            
            string[] usr_part = Regex.Split(cleanedQuery, @"[\&?|\??](?i)u=([^\&]*)[\&?]");
            string[] pwd_part = Regex.Split(cleanedQuery, @"[\&?|\??](?i)p=([^\&]*)[\&?]");
            string usr = null;
            string pwd = null;
            // Credentials are taken only when u and p both occur exactly once; otherwise both stay
            // null.
            if ((usr_part != null) && (usr_part.Length == 3) &&
                (pwd_part != null) && (pwd_part.Length == 3))
            {

                usr = Uri.UnescapeDataString(usr_part[1]);
                pwd = Uri.UnescapeDataString(pwd_part[1]);
                
            }
            
            if (( parts != null ) && ( parts.Length == 3 ) &&
                ( base_part != null) && (base_part.Length == 3)) {        
                runBrowserThread(Uri.UnescapeDataString(base_part[1]), Uri.UnescapeDataString(parts[1]), 
                    usr, pwd,
                                 _uiScheduler, _nsobject);        
            }
            
        }
        
        private static void runBrowserThread(string codebase, string aurl, string ausr, string apwd, 
            TaskScheduler _uiScheduler, NSObject _nsobject)
        {

            string nextUrl = null;
            try
            {
                if (aurl.StartsWith("http") || aurl.StartsWith("file"))
                {
                    nextUrl = aurl;
                }
                else
                {

                    nextUrl = new Uri(new Uri(codebase), aurl).AbsoluteUri;
                }
            }
            catch
            {
            }

            // An invalid codebase or URL throws inside the try, leaves nextUrl null and ends here
            // without opening anything.
            if (nextUrl == null)
            {
                return;
            }
            
            // The one-element array serves both as the lock object and as the done flag shared
            // with the UI task.
            bool[] alertMutex = new Boolean[1];
            Task.Factory.StartNew(() => {
                                      
                                      // Reuses the open browser window when there is one.
                                      BrowseOnDesktopController browserController = BrowseOnDesktopController.currentInstance();
                                      try
                                      {
                                          if (browserController == null)
                                          {
                                              browserController = BrowseOnDesktopController.instance(nextUrl, 
                                                  ausr, apwd, _uiScheduler);
                                              browserController.Window.MakeKeyAndOrderFront(_nsobject);
                                              // Closing the window clears the shared instance, so
                                              // the next call builds a new window.
                                              browserController.Window.WillClose += 
                                                  (object sender, EventArgs e) => {
                                                      browserController.release();
                                                  };
                                          }
                                          else
                                          {
                                              browserController.browse(nextUrl, ausr, apwd);
                                              // Brings the app to the front, because the existing
                                              // window only reloads.
                                              NSApplication.SharedApplication.ActivateIgnoringOtherApps(true);
                                          }
                                      }
                                      catch (Exception e)
                                      {
                                          // Errors are reported in a modal alert on the UI thread.
                                          NSAlert nsAlert = new NSAlert { InformativeText = e.Message };
                                          nsAlert.AddButton("OK");
                                          nsAlert.RunModal();
                                      }
                                      finally
                                      {
                                          // Signals completion in finally, so the waiting caller
                                          // is released on success and on error alike.
                                          lock (alertMutex)
                                          {
                                              alertMutex[0] = true;
                                              Monitor.PulseAll(alertMutex);
                                          }
                                      }
                                      return;
                                  }, CancellationToken.None, 
                                  TaskCreationOptions.None,
                                  _uiScheduler);
                                    
            lock (alertMutex) {
                // Checking the flag under the lock keeps a pulse from being missed when the task
                // finishes before the wait begins.
                if (!alertMutex[0])
                {
                    Monitor.Wait(alertMutex);
                }
            }
            
        }
    }
}
