/*
 * Initialises AppKit, sets a new MyAppDelegate as the shared application's delegate, then runs the
 * blocking main event loop.
 */
using System;
using AppKit;
using Foundation;

namespace macapp
{
    static class   MainClass
    {
        static void Main(string [] args)
        {
            NSApplication.Init();
            MyAppDelegate myAppDelegate = new MyAppDelegate();
            NSApplication.SharedApplication.Delegate = myAppDelegate;
            NSApplication.SharedApplication.Run();
        }
    }
}
