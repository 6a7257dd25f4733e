using System;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using System.Globalization;
using System.Diagnostics;

using Foundation;
using AppKit;
using System.Collections.Generic;
using com.biz.brarivan.cloud.jnlp;
using com.biz.brarivan.cloud.model;
using ObjCRuntime;
using System.IO;
using System.Security.Cryptography;
using System.Net;
using System.Text.RegularExpressions;
using launcher.Mac.helper;
using System.Text;
using System.IO.Compression;

namespace macapp
{
	/// <summary>
	/// Registered under this name so AppKit can bind the delegate. The two fields _uiScheduler and
	/// isRunning are shared between the main thread and the background launch task.
	/// </summary>
	[Register("MyAppDelegate")]
	public class MyAppDelegate : NSApplicationDelegate
	{

		/// <summary>
		/// Error codes are appended to the help page address that handleError opens in the browser.
		/// </summary>
		private const string ERR_INSUFFICIENTRIGHTS_PROXYSETTINGS = "ERR_INSUFFICIENTRIGHTS_PROXYSETTINGS";
		private const string ERR_MODULE_UNKNOWN = "ERR_MODULE_UNKNOWN";
		private const string ERR_NETWORKORPROXY_ISSUE = "ERR_NETWORKORPROXY_ISSUE";
		/// <summary>
		/// Captured from the main thread's synchronization context. Work queued with it runs on the
		/// AppKit main thread, which NSAlert and the window controllers need.
		/// </summary>
		TaskScheduler _uiScheduler;
		/// <summary>
		/// Set by runLauncher before the background task starts. It is reset on the UI thread when
		/// the task ends, so a second URL event or the launch notification does nothing while a
		/// launch is in progress.
		/// </summary>
		private bool isRunning;
		/// <summary>
		/// Java version used to select the module's remote URI and JNLP file. It is also added as
		/// the default jvm= query parameter.
		/// </summary>
		readonly static string defJVM = "1.8";

		/// <summary>
		/// Chosen from the URL's language and region in launchModule. DownloadFile0 uses it to
		/// build the Accept-Language header.
		/// </summary>
		private CultureInfo currentCultureInfo = CultureInfo.CurrentUICulture;

		public MyAppDelegate()
		{
		}


		public override void WillFinishLaunching(NSNotification notification)
		{
			try {
				
				NSAppleEventManager appleEventManager = NSAppleEventManager.SharedAppleEventManager;
				// The selector text must match the Export attribute on handleGetURLEvent, or the
				// Apple Event manager cannot call it.
				var selector = new Selector("handleGetURLEvent:withReplyEvent:");
				appleEventManager.SetEventHandler(this, selector, AEEventClass.Internet
				                              , AEEventID.GetUrl);

			} catch
			{

			}

		}

		/// <summary>
		/// Called by the Apple Event manager for every get-URL event. The URL becomes the single
		/// launcher argument.
		/// </summary>
		[Export("handleGetURLEvent:withReplyEvent:")]
		public void handleGetURLEvent(NSAppleEventDescriptor _event, NSAppleEventDescriptor replyEvent)
		{
		
			try {


				string keydesc = "----";
				// Packs the four characters big-endian into an AppleEvent keyword: each '-' is
				// 0x2D, so key = 0x2D2D2D2D.
				var key = ((UInt32)keydesc [0] << 24) | ((UInt32)keydesc [1] << 16) | ((UInt32)keydesc [2] << 8) | keydesc [3];
		
		
				// Any failure here, such as a missing parameter, is swallowed by the empty catch,
				// and no launch happens.
				var appCMD = _event.ParamDescriptorForKeyword(key).StringValue;

				writeLog("handleGetURLEvent:withReplyEvent: " + key + " / " + appCMD);
		
				runLauncher(new string[]{ appCMD });
			
			} catch
			{
                
            }
		
		
		}

		/// <summary>
		/// Runs on the main thread. This is where the scheduler must be captured if no URL event
		/// captured it first.
		/// </summary>
		public override void DidFinishLaunching(NSNotification notification)
		{
			if (_uiScheduler == null)
				_uiScheduler = TaskScheduler.FromCurrentSynchronizationContext();
			
			BrarivanDevice.OS = BrarivanTargetPlatform.MacOS;
			BrarivanDevice.Idiom = BrarivanTargetIdiom.Desktop;
			// A URL event that arrived before launching finished has already started the launcher,
			// so the process arguments are ignored.
			if (isRunning)
				return;
			try {


				IList<string> cmdlineargs = new List<string>();
			
				string acmdargs = "";
			
				if (NSProcessInfo.ProcessInfo.Arguments != null)
					foreach (string arg in NSProcessInfo.ProcessInfo.Arguments) {
						if (string.IsNullOrEmpty(arg))
							continue;
						cmdlineargs.Add(arg);
						acmdargs += " " + arg;
					}
				// The first process argument is the executable path inside the bundle. It is
				// compared in lower case and dropped so that only real arguments remain.
				if (cmdlineargs.Count > 0 && cmdlineargs [0].ToLower().Contains("/welmezo.app/")) {
					cmdlineargs.RemoveAt(0);
				}
				// With no arguments left, the default module URL is used with SMC switched on.
				if (cmdlineargs.Count <= 0) {

					acmdargs = "welmezo://sellyorder/sellyorder/?SMC=ON";
					cmdlineargs.Add(acmdargs);

				}
			


				writeLog("DidFinishLaunching:withNSNotification: " + acmdargs);
				runLauncher(cmdlineargs.ToArray());
			
			} catch
			{
                
            }
		}


		public override void WillTerminate(NSNotification notification)
		{
		}


		/// <summary>
		/// Appends one timestamped line per non-null message to log.txt in the user's caches folder
		/// under welmezo. It creates that folder if needed.
		/// </summary>
		private static void writeLog(params string[] msgs)
		{
			if (msgs == null)
				return;
			NSFileManager nsFileManager = NSFileManager.DefaultManager;
			string appfolder = System.IO.Path.Combine(nsFileManager.GetUrls(NSSearchPathDirectory.CachesDirectory, NSSearchPathDomain.User)[0].Path, "welmezo");
			string lfile = System.IO.Path.Combine(appfolder, "log.txt");
			// Parsing CFBundleVersion throws if the bundle version is not a valid System.Version
			// string.
			Version mversion = new Version(NSBundle.MainBundle.InfoDictionary["CFBundleVersion"].ToString());
			
			
			System.IO.Directory.CreateDirectory(appfolder);
			
			// FileMode.Append creates the file when it does not exist and positions every write at
			// the end.
			using (FileStream localFile = new FileStream(lfile, FileMode.Append)) {
				foreach (string msg in msgs) {
					if (msg == null) continue;
					
					// Each line looks like "<local time in G format>: [1.2.3] message" followed by
					// CRLF, with the bundle version in brackets.
					byte[] bytes = Encoding.UTF8.GetBytes(string.Format("{0:G}: [{1}] {2}\r\n", DateTime.Now, mversion.ToString(), msg));
						
					
					localFile.Write(bytes, 0, bytes.Length);
					
					
				}



			}
		
		}
		
		/// <summary>
		/// Starts at most one launch at a time. The module work runs on a thread-pool task so the
		/// main thread stays free for the dialogs it posts. After the task ends, the app quits
		/// unless a BrowseOnDesktopController is still open.
		/// </summary>
		private void runLauncher(string[] args)
		{
			if (_uiScheduler == null)
				_uiScheduler = TaskScheduler.FromCurrentSynchronizationContext();
			
			if (isRunning)
				return;
			isRunning = true;

			Task.Factory.StartNew(delegate {
				try {
					runLauncherLocked(args);
					return 1;
		
				} catch (Exception ex)
				{
					MessageBoxShow(ex.ToString());
		
				} finally {
					// The finally block runs after success and after errors. Resetting isRunning
					// and the terminate check are queued to the UI thread, so they never run on
					// the worker.
					Task.Factory.StartNew(() => {
						isRunning = false;
						if (BrowseOnDesktopController.currentInstance() == null)
							NSApplication.SharedApplication.Terminate(this);
		
		
					}, CancellationToken.None, TaskCreationOptions.None, _uiScheduler);
		
				}
				// Reached only when runLauncherLocked threw and the error was shown.
				return 0;
			});
		
		}
		
		/// <summary>
		/// Opening lock.dat with FileShare.None makes the open fail while another process holds it,
		/// so two launcher instances never run launchModule at the same time. The failure is shown
		/// as a message box.
		/// </summary>
		private void runLauncherLocked(string[] args)
		{
			try {
				using (FileStream syncFile = new FileStream(System.IO.Path.Combine(System.IO.Path.Combine(NSFileManager.DefaultManager.GetUrls(NSSearchPathDirectory.CachesDirectory, NSSearchPathDomain.User)[0].Path, "welmezo"), "lock.dat"), FileMode.OpenOrCreate, FileAccess.ReadWrite
				                                               , FileShare.None)) {
					launchModule(args);
				
					
				
				}
			
			} catch (Exception e)
			{
				MessageBoxShow(e.ToString());
		
		
			}
		
		
		}
		
		
		/// <summary>
		/// The main launch flow. It parses the arguments into a module and query, sets the culture,
		/// and checks status and updates. It then finds a JVM, builds and caches the JNLP, and
		/// starts Java. Any uncaught exception ends with the network-or-proxy help page.
		/// </summary>
		private void launchModule(string[] args)
		{
			
			try {
				BrarivanJNLP jnlpmodule = null;

				string jnlpuri = null;
				string jvmpath = null;
				string jnlpFileNameWeb = null;
				string jnlpIdFile = null;

				string language = null;
				string region = null;

				string query = null;
		
				string applog = "";
			
		
			
				// No arguments are treated like the bare default module URL.
				if (args == null || args.Length == 0) {
					args = new string[]{ "welmezo://sellyorder/sellyorder/" };
				}
		

				IList<string> passedCommands = new List<string>();
				// ParseConnect8CMDLine collects commands into passedCommands and returns the
				// arguments that remain. Those commands are later appended to the embedded Java
				// parameters.
				args = CMDLineExtension.ParseConnect8CMDLine(passedCommands, args);

				if (args != null)
				for (int i = 0; i < args.Length; i++) {
					if (args [i] == null || args [i].Trim().Length <= 0)
						continue;
					if (extractModuleFromURL(args [i], out jnlpmodule, out query, out language, out region)) {
						break;
					}
					applog += " " + args [i];
				}

			

				try {
					// For example, language "de" and region "CH" give culture de-CH. An invalid
					// pair throws, and the catch keeps the previous culture.
					if (jnlpmodule != null && language != null && region != null)
						currentCultureInfo = new CultureInfo(language + "-" + region);
					else
						currentCultureInfo = CultureInfo.CurrentUICulture;
					
				} catch
				{
				
				}
				// The browse-on-desktop module is handed to Plugin._main together with the
				// scheduler, and it skips the update checks and the Java launch.
				if (jnlpmodule != null && jnlpmodule is WelmeZoBrowseOnDesktop) {
					Plugin._main(query, _uiScheduler, this);
					return;
				}
				try {
					Version version = new Version(NSBundle.MainBundle.InfoDictionary["CFBundleVersion"].ToString());
					
					// HTTPS is dropped only when the query contains both SSL=OFF and DENV=TEST or
					// DENV=TST. For example, "?DENV=TEST&SSL=OFF" gives isssl false, while
					// "?SSL=OFF" alone keeps HTTPS.
					bool isssl = !(query != null && Regex.IsMatch(query, @"[\&?|\??](?i)SSL=OFF") && Regex.IsMatch(query, @"[\&?|\??](?i)DENV=TE?ST"));
					
					// version.info is always downloaded fresh here. downloadSetupInfo below then
					// reads it if it is younger than six days.
					downloadSetup(getVersionInfoURL(version, isssl), "version.info");
					
					// A negative result means a disaster page was shown, so the launch stops.
					if (getAndShowStatusInfo(version, isssl) < 0)
						return;
					Version newerVersion;
					if (downloadSetupInfo(getVersionInfoURL(version, isssl), "version.info", out newerVersion)) {
						if (newerVersion != null && newerVersion > version) {
				
							// If the user picks the first button, any open desktop browser is
							// closed on the UI thread, the download page is opened, and the launch
							// stops. Declining continues with the current version.
							if (askUsr4Update("upgrade_message", "msg_btn_install_now", "msg_btn_install_not_yet")) {
								Task.Factory.StartNew(() => {
									
									BrowseOnDesktopController bodc = BrowseOnDesktopController.currentInstance();
									if (bodc != null) {
										bodc.Close();
										bodc.release();
										bodc = null;
									}
								
								}, CancellationToken.None, TaskCreationOptions.None, _uiScheduler);
								handleError("downloadapp");
								return;
							}
						}
					}
				} catch
				{
				}
				if (jnlpmodule != null) {
					bool embedded;
					// embedded reports whether the bundled runtime was found. That decides between
					// a java -cp start and javaws.
					jvmpath = GetJVMPath(out embedded);
					if (string.IsNullOrWhiteSpace(jvmpath))
						return;

					if (jnlpuri != null) {
						
						startJnlpSilent(jvmpath, "\"" + jnlpuri + "\"");
						return;
					}
		
		
		
						
					// Filters the query's command-like GET parameters into passedCommands.
					if (query != null)
						CMDLineExtension.FilterAndUnescapeCMDLikeGETParams(query, passedCommands);
		
		
					// Appends jvm=1.8 unless the URL already chose a JVM. Whether "&" or "?" is
					// used depends on whether the query already starts with "?".
					if (!query.Contains("jvm=") && !string.IsNullOrWhiteSpace(defJVM)) {
						query += (query.StartsWith("?") ? "&" : "?") + "jvm=" + defJVM;
					}
		
					// The stamp is year*1000 plus the week of the year, so week 7 of year Y gives
					// Y*1000+7. Because the query is part of the cache file's hash in
					// downloadJNLPToCache, the cached JNLP is refetched at most once a week.
					if (!query.Contains("jnlpstmp=")) {
						DateTimeFormatInfo dtfi = DateTimeFormatInfo.CurrentInfo;
						Calendar calendar = dtfi.Calendar;
						DateTime dateTime = DateTime.Now;
						int jnlpcachekey = calendar.GetYear(dateTime) * 1000;
						jnlpcachekey += calendar.GetWeekOfYear(DateTime.Now, dtfi.CalendarWeekRule, dtfi.FirstDayOfWeek);
						query += (query.StartsWith("?") ? "&" : "?") + "jnlpstmp=" + jnlpcachekey;
					}
					// Returns the path of the rewritten .jnlp file, or null when the download or
					// the validation fails. It also returns the JNLPHREF id and the .web cache
					// path.
					jnlpuri = downloadJNLP(jnlpmodule, query, out jnlpIdFile, out jnlpFileNameWeb);
		
		
		
					if (jnlpuri != null && jvmpath != null) {

						// javaws gets the local JNLP path. The bundled java gets a classpath, main
						// class and arguments taken from the same JNLP.
						if (!embedded) {
							startJnlpSilent(jvmpath, jnlpuri);
						}
						else {
							string knownJarmainclass, knownJartitle;
							startJavaEmbedded(jvmpath, aquireUsedJars4EmbeddedStart(jnlpmodule.getRemoteUri(defJVM).AbsoluteUri, jnlpuri, out knownJarmainclass, out knownJartitle), aquireParameters4EmbeddedStart(jnlpmodule.getRemoteUri(defJVM).AbsoluteUri, jnlpuri, passedCommands), knownJarmainclass, jnlpmodule.icon, knownJartitle);
							
						}
						// After Java has started, the .web cache file is overwritten with the
						// module's JNLPHREF id file from the server. That content is what the next
						// launch uses, unless the weekly stamp changes the name.
						downloadJNLPFile(jnlpmodule.getRemoteUri(defJVM).AbsoluteUri + jnlpIdFile, query, jnlpFileNameWeb);
		
		
						return;
					
					}
				}
		
			
				// Reached when no argument named a known module, or when the JNLP could not be
				// produced.
				handleError(ERR_MODULE_UNKNOWN);
				
		
			} catch
			{
				
				handleError(ERR_NETWORKORPROXY_ISSUE);
			}
		
		}
		
		
		/// <summary>
		/// Starts the JVM path with the JNLP path as its only argument and does not wait for it to
		/// exit.
		/// </summary>
		private void startJnlpSilent(string jvmpath, string arguments)
		{
			
			NSTask task = new NSTask();
			task.LaunchPath = jvmpath;
			task.Arguments = new string[]{ arguments };
			task.Launch();
		
		
		
		
		}
		/// <summary>
		/// Builds a java command line in this order: -cp and the jar paths joined with ':', dock
		/// name and About name from the title, dock icon, AWT and proxy system properties, the main
		/// class, and finally the JNLP arguments.
		/// </summary>
		private static void startJavaEmbedded(string jvmpath, IList<string> classpath, IList<string> parameters, string mainclass, string icon, string title)
		{
			
			NSTask task = new NSTask();
			task.LaunchPath = jvmpath;
			
			IList<string> cmdlineArgs = new List<string>();
			StringBuilder sb = new StringBuilder();
			
			bool first = true;
			
			cmdlineArgs.Add("-cp");
			if (classpath != null) {
				sb.Append("");
				foreach (string myjar in classpath) {
					if (!first) {
						sb.Append(":");
					}
					first = false;
					sb.Append(myjar);
				}
				sb.Append("");
			}
			cmdlineArgs.Add(sb.ToString());
			if (!string.IsNullOrEmpty(title)) {
				cmdlineArgs.Add("-Xdock:name=" + title);
				cmdlineArgs.Add("-Dcom.apple.mrj.application.apple.menu.about.name=" + title);
			}
			// Only .png icon names are used, and they are resolved inside the bundle's resources
			// folder.
			if (!string.IsNullOrEmpty(icon) && icon.EndsWith(".png")) {
				cmdlineArgs.Add("-Xdock:icon=" + System.IO.Path.Combine(NSBundle.MainBundle.ResourcePath, icon));
			}
			cmdlineArgs.Add("-Dapple.laf.useScreenMenuBar=false");
			cmdlineArgs.Add("-Dapple.awt.UIElement=false");
			cmdlineArgs.Add("-Djava.net.useSystemProxies=true");



			if (!string.IsNullOrEmpty(mainclass)) {
				cmdlineArgs.Add(mainclass);
				
			}
			if (parameters != null) {
				foreach (string parameter in parameters) {
					cmdlineArgs.Add(parameter);
				}
		
			}
			task.Arguments = cmdlineArgs.ToArray();
			task.Launch();
			
			
			
			
		}
		
		
		
		/// <summary>
		/// Prefers the bundled runtime in the caches folder and extracts it when needed. Otherwise
		/// it uses /usr/bin/javaws. If neither exists, it offers a Java download page and returns
		/// null, which makes launchModule return silently.
		/// </summary>
		private string GetJVMPath(out bool embedded)
		{
			embedded = false;
			try {
				try {
					// Exceptions from extraction or from setting permissions fall through to the
					// javaws check.
					string path = GetJavaEmbeddedPath();
					if (path != null) {
						embedded = true;
						return path;
					}
				} catch
				{
				}
		
				string javawsPath = System.IO.Path.Combine("/usr/bin/", "javaws");
				
				if (File.Exists(javawsPath)) {
					return javawsPath;
				}
		
				
			} catch
			{}
			if (askUsr4Update("install_java_message", "install_java_ok_btn", "install_java_cancel_btn")) {
				handleError("downloadjava");
		
			}
			return null;
		}
		
		/// <summary>
		/// Shows a progress window on the UI thread while the bundled JRE zip is extracted on the
		/// calling thread. The window is closed afterwards even when extraction throws.
		/// </summary>
		private void PrepareJavaEmbeddedPath(string compressedJREPath, string uncompressedJREPath)
		{
			
			MainWindowController winController = null;
			bool shouldOpenWindow = true;
			try {
				Task.Factory.StartNew(() => {
					if (shouldOpenWindow) {
						winController = new MainWindowController();
						winController.Window.MakeKeyAndOrderFront(this);
					
					}
				}, CancellationToken.None, TaskCreationOptions.None, _uiScheduler);
				PrepareJavaEmbeddedPathAsync(compressedJREPath, uncompressedJREPath);
			
			} finally {
				Task.Factory.StartNew(() => {
					shouldOpenWindow = false;
					if (winController != null)
						winController.Close();
				
				}, CancellationToken.None, TaskCreationOptions.None, _uiScheduler);
			}
			
			
			
		}
		
		/// <summary>
		/// Deletes any earlier jre.osx folder in the caches folder, recreates it and extracts the
		/// zip into it. Partial earlier extractions are therefore replaced completely.
		/// </summary>
		private static void PrepareJavaEmbeddedPathAsync(string compressedJREPath, string uncompressedJREPath)
		{
			
			var nsFileManager = NSFileManager.DefaultManager;
			string brarivanAppPath = nsFileManager.GetUrls(NSSearchPathDirectory.CachesDirectory, NSSearchPathDomain.User)[0].Path;
			brarivanAppPath = System.IO.Path.Combine(brarivanAppPath, "welmezo");
			brarivanAppPath = System.IO.Path.Combine(brarivanAppPath, "jre.osx");
			if (Directory.Exists(brarivanAppPath))
				Directory.Delete(brarivanAppPath, true);
			Directory.CreateDirectory(brarivanAppPath);
			
			ZipFile.ExtractToDirectory(compressedJREPath, brarivanAppPath);
		
		}
		
		/// <summary>
		/// Returns the path of the bundled JRE's java binary in the caches folder, or null when it
		/// is still missing after an extraction attempt. It makes sure the file has 0755
		/// permissions, because a zip extraction need not keep the executable bit.
		/// </summary>
		private string GetJavaEmbeddedPath()
		{
			var nsFileManager = NSFileManager.DefaultManager;
			string path = System.IO.Path.Combine(System.IO.Path.Combine(
				System.IO.Path.Combine(
					System.IO.Path.Combine(nsFileManager.GetUrls(NSSearchPathDirectory.CachesDirectory, NSSearchPathDomain.User)[0].Path, "welmezo")
				                                            , "jre.osx"), "jdk8u265-b01-jre/Contents/Home/bin"), "java");
			
			if (!File.Exists(path)) {
				PrepareJavaEmbeddedPath(System.IO.Path.Combine(NSBundle.MainBundle.ResourcePath, "jre.osx/jre-8u265-macosx-x64.zip"), "jdk8u265-b01-jre/Contents/Home/bin");
			
			
			}
			
			if (!File.Exists(path)) {
				return null; 
			}


			NSFileAttributes nsFileAttributes = nsFileManager.GetAttributes(path);
			if (nsFileAttributes == null) {
				
				return null; 
				
			}

			// Parses "755" in base 8: 7*64 + 5*8 + 5 = 493, which is rwxr-xr-x.
			short javaPermissions = Convert.ToInt16("755", 8);
			if (nsFileAttributes.PosixPermissions != javaPermissions) {
				nsFileAttributes.PosixPermissions = javaPermissions;
					NSError nserr;
					nsFileManager.SetAttributes (nsFileAttributes, path, out nserr);
					if (nserr != null) {
				// GetJVMPath catches this exception and falls back to javaws.
				throw new NSErrorException (nserr);
			}
				}

			return path;
		
		}
		

		
		/// <summary>
		/// Downloads the module's JNLP into the .web cache and checks it. It masks every URL, puts
		/// back the expected ones, and writes the result to a .jnlp file next to it. It returns
		/// null on any check that fails, including when no single JNLPHREF id is found.
		/// </summary>
		public string downloadJNLP(BrarivanJNLP jnlpmodule, string query, out string id, out string jnlpFileNameWeb)
		{
			jnlpFileNameWeb = downloadJNLPToCache(jnlpmodule.getRemoteUri(defJVM).AbsoluteUri + jnlpmodule.getJNLPFile(defJVM), query, "jnlp." + jnlpmodule.module);
			id = null;
			if (jnlpFileNameWeb == null) {
				return null;
			}

			// The .jnlp file has the same hashed base name as the .web file.
			string jnlpFileNameWebApp = Regex.Replace(jnlpFileNameWeb, @"\.web$", ".jnlp");



			string content = File.ReadAllText(jnlpFileNameWeb);
			if (content == null)
				return null;
			// The three patterns capture whole PORTALURL, CBURL and PRINSDETAILPAGE argument
			// elements from the unmasked content. With capture groups, Regex.Split puts the first
			// group, the whole element, at index 1.
			string myargumentPattern = @"(<argument>PORTALURL=""((?i)(https?)(:\/\/)([a-zA-Z0-9\.\/]*)|_url_to_be_replaced_)([a-zA-Z0-9\.\/\?\&\=\;\%]*)""<\/argument>)";
			string cbargumentPattern = @"(<argument>CBURL=""((?i)(https?)(:\/\/)([a-zA-Z0-9\.\/]*)|_url_to_be_replaced_)([a-zA-Z0-9\.\/\?\&\=\;\%]*)""<\/argument>)";
			string pdargumentPattern = @"(<argument>PRINSDETAILPAGE=""((?i)(https?)(:\/\/)([a-zA-Z0-9\.\/]*)|_url_to_be_replaced_)([a-zA-Z0-9\.\/\?\&\=\;\%_]*)""<\/argument>)";
			string[] myargument = Regex.Split(content, myargumentPattern);
			string[] cbargument = Regex.Split(content, cbargumentPattern);
			string[] pdargument = Regex.Split(content, pdargumentPattern);
			// Every URL with one of these schemes and a "://" part is replaced by the placeholder.
			string newcontent = Regex.Replace(content, @"((?i)(https?|file|ftps?|telnet|mailto|gopher)(:\/\/)[a-zA-Z0-9\.\/]*)", "_url_to_be_replaced_");
			// A result of -1 (no URL found) or 0 (URL at the very start) rejects the file.
			if (newcontent.IndexOf("_url_to_be_replaced_") <= 0) {
				return null;
			}
			// Rejects content in which a scheme and colon survived masking, such as a mailto:
			// address with no "//".
			if (Regex.IsMatch(newcontent, @"((?i)(https?|file|ftps?|telnet|mailto|gopher)(:))")) {
				return null;
			}
			if (newcontent.Equals(content)) {
				return null;
			}
			// Only the codebase and HOST values get the module's remote URI back. The homepage and
			// the j2se href get fixed addresses, and every other URL stays masked.
			newcontent = Regex.Replace(newcontent, @"codebase=""_url_to_be_replaced_""", @"codebase=""_url_to_be_replaced_""".Replace("_url_to_be_replaced_", jnlpmodule.getRemoteUri(defJVM).AbsoluteUri));
			newcontent = Regex.Replace(newcontent, @"<argument>HOST=""_url_to_be_replaced_""</argument>", @"<argument>HOST=""_url_to_be_replaced_""</argument>".Replace("_url_to_be_replaced_", jnlpmodule.getRemoteUri(defJVM).AbsoluteUri));
			newcontent = Regex.Replace(newcontent, @"<homepage href=""_url_to_be_replaced_""/>", @"<homepage href=""_url_to_be_replaced_""/>".Replace("_url_to_be_replaced_", "http://www.vendor.example"));
			newcontent = Regex.Replace(newcontent, @"(<j2se version=""[a-zA-Z0-9\.\+]*"" href="")(_url_to_be_replaced_)(""/>)", @"$1http://java.sun.com/products/autodl/j2se$3");
			// A single JNLPHREF match splits into three parts: the text before it, the captured id
			// file name, and the text after it. Any other count leaves id null.
			string[] myjnlpsplit = Regex.Split(newcontent, @"<argument>JNLPHREF=""(id[a-zA-Z0-9]*\.jnlp)""<\/argument>");
			if (myjnlpsplit == null)
				return null;
			id = myjnlpsplit.Length == 3 && myjnlpsplit [1] != null && myjnlpsplit [1].StartsWith("id") ? myjnlpsplit [1] : null; 
			if (id == null)
				return null;
			// Each kept argument element replaces its masked form, so these three arguments keep
			// the server's original URLs.
			if (pdargument != null && pdargument.Length > 1 && pdargument [1] != null) {
				newcontent = Regex.Replace(newcontent, pdargumentPattern, pdargument [1]);
			}
			if (cbargument != null && cbargument.Length > 1 && cbargument [1] != null) {
				newcontent = Regex.Replace(newcontent, cbargumentPattern, cbargument [1]);
			}
			if (myargument != null && myargument.Length > 1 && myargument [1] != null) {
				newcontent = Regex.Replace(newcontent, myargumentPattern, myargument [1]);
			}

			//add local jnlp file
			if (!File.Exists(jnlpFileNameWebApp)) {
				File.WriteAllText(jnlpFileNameWebApp, newcontent);
			} else {
				string existingContent = File.ReadAllText(jnlpFileNameWebApp);
				
				if (!newcontent.Equals(existingContent)) {
					File.WriteAllText(jnlpFileNameWebApp, newcontent);
				}
			}
			
			return jnlpFileNameWebApp;
		}
		
		/// <summary>
		/// Delete failures are ignored so that pruning continues. The same method is used for old
		/// jar files.
		/// </summary>
		private static void deleteJNLPFile(FileInfo f)
		{
			try {
				f.Delete();
			} catch
			{
			}
		
		}
		
		/// <summary>
		/// Keeps one cache file per module URL, query and name. The file is named by the lowercase
		/// hex MD5 of those three strings joined, which gives 32 characters plus ".web". .web and
		/// .jnlp files not accessed for three months are deleted first.
		/// </summary>
		private string downloadJNLPToCache(string jnlpuri, string jnlpparams, string jnlpname)
		{
			if (jnlpparams == null || jnlpparams.Trim().Length <= 0)
				jnlpparams = "";
			NSFileManager nsFileManager = NSFileManager.DefaultManager;
			string brarivanAppPath = nsFileManager.GetUrls(NSSearchPathDirectory.CachesDirectory, NSSearchPathDomain.User)[0].Path;
			
			
			brarivanAppPath = System.IO.Path.Combine(brarivanAppPath, "welmezo");
			
			
			
		
			try {
				System.IO.Directory.GetFiles(brarivanAppPath).Select((string f) => new FileInfo(f)).Where((FileInfo f) => f.LastAccessTime < DateTime.Now.AddMonths(-3)
				                                       && !string.IsNullOrWhiteSpace(f.Extension) && (f.Extension.Equals(".web") || f.Extension.Equals(".jnlp"))).ToList().ForEach((FileInfo f) => deleteJNLPFile(f));
			} catch
			{
			}
		
			byte[] bytes = new UTF8Encoding().GetBytes(jnlpuri + jnlpparams + jnlpname);
			string applicationFileName = BitConverter.ToString(((HashAlgorithm)CryptoConfig.CreateFromName("MD5")).ComputeHash(bytes)).Replace("-", string.Empty).ToLower();
			
			string jnlpFileNameWeb = System.IO.Path.Combine(brarivanAppPath, applicationFileName + ".web");

			
			
			System.IO.Directory.CreateDirectory(brarivanAppPath);

			// OpenOrCreate leaves an empty file on the first run. Anything of 1000 bytes or less
			// counts as missing and is downloaded again.
			using (FileStream localFile = new FileStream(jnlpFileNameWeb, FileMode.OpenOrCreate)) {
				
				if (localFile.Length > 1000) {

					return jnlpFileNameWeb;
				}
			}
		
			
			downloadJNLPFile(jnlpuri, jnlpparams, jnlpFileNameWeb);
		
			
		
		
			
			return jnlpFileNameWeb;
		}
		
		
		private void downloadJNLPFile(string jnlpuri, string jnlpparams, string jnlpFileNameWeb)
		{
			
			// The query, which starts with "?", is appended directly to the URI.
			DownloadFile(jnlpuri + jnlpparams, jnlpFileNameWeb);
		
			

		}
		
		/// <summary>
		/// Always downloads the file into the caches folder, replacing any copy there, and returns
		/// its local path.
		/// </summary>
		private string downloadSetup(string setupuri, string setupname)
		{
			NSFileManager nsFileManager = NSFileManager.DefaultManager;
			string brarivanAppPath = nsFileManager.GetUrls(NSSearchPathDirectory.CachesDirectory, NSSearchPathDomain.User)[0].Path;
			
			brarivanAppPath = Path.Combine(brarivanAppPath, "welmezo");
			string setupFileName = Path.Combine(brarivanAppPath, setupname);

			
			Directory.CreateDirectory(brarivanAppPath);

			DownloadFile(setupuri, setupFileName);
		
			return setupFileName;
		}
		
		
		/// <summary>
		/// Uses the cached file if readSetupInfo accepts it. Otherwise it downloads once more and
		/// reads again, and returns whether a version was read.
		/// </summary>
		private bool downloadSetupInfo(string setupuri, string setupname, out Version version)
		{
			version = null;
			NSFileManager nsFileManager = NSFileManager.DefaultManager;
			string brarivanAppPath = nsFileManager.GetUrls(NSSearchPathDirectory.CachesDirectory, NSSearchPathDomain.User)[0].Path;
			brarivanAppPath = System.IO.Path.Combine(brarivanAppPath, "welmezo");
			
			
			
			string setupFileName = System.IO.Path.Combine(brarivanAppPath, setupname);

			
			System.IO.Directory.CreateDirectory(brarivanAppPath);
			
			
			if (readSetupInfo(setupFileName, out version))
				return true;
			
			
			DownloadFile(setupuri, setupFileName);
			
			return readSetupInfo(setupFileName, out version);
			
			
		}
		
		/// <summary>
		/// Shows a progress window on the UI thread for the duration of a single WebClient
		/// download. It is closed in finally, so an exception from the download still closes the
		/// window.
		/// </summary>
		private void DownloadFile(string auri, string fnname)
		{
			MainWindowController winController = null;
			bool shouldOpenWindow = true;
			try {
				Task.Factory.StartNew(() => {
					if (shouldOpenWindow) {
						winController = new MainWindowController();
						winController.Window.MakeKeyAndOrderFront(this);
					
					}
				}, CancellationToken.None, TaskCreationOptions.None, _uiScheduler);
				using (System.Net.WebClient myWebClient = new System.Net.WebClient()) {
					DownloadFile0(myWebClient, auri, fnname);
					
				}
			
			} finally {
				Task.Factory.StartNew(() => {
					shouldOpenWindow = false;
					if (winController != null)
						winController.Close();
				
				}, CancellationToken.None, TaskCreationOptions.None, _uiScheduler);
			}
		
		}
		
		/// <summary>
		/// Downloads to a temporary file first and replaces the target only after success, so a
		/// failed download leaves the old file untouched.
		/// </summary>
		private void DownloadFile0(System.Net.WebClient myWebClient, string auri, string fnname)
		{
			
			String tempFile = System.IO.Path.GetTempFileName();
			
			
			CultureInfo translationCultureInfo = this.currentCultureInfo;
			RegionInfo translationRegionInfo = new RegionInfo(translationCultureInfo.Name);
			string twoLetterISOLanguageName = translationCultureInfo.TwoLetterISOLanguageName;
			
			// For culture de-CH the header becomes "de-CH". If the region code were empty, it
			// would be just "de".
			if (translationRegionInfo != null && !string.IsNullOrWhiteSpace(twoLetterISOLanguageName)) {
				string twoLetterISORegionName = translationRegionInfo.TwoLetterISORegionName;
				StringBuilder sb = new StringBuilder(twoLetterISOLanguageName);
				if (!string.IsNullOrWhiteSpace(twoLetterISORegionName)) {
					sb.Append("-");
					sb.Append(twoLetterISORegionName);
				}
				myWebClient.Headers[HttpRequestHeader.AcceptLanguage] = sb.ToString();
			}
			myWebClient.DownloadFile(auri, tempFile);
			
			if (File.Exists(fnname))
				File.Delete(fnname);
			File.Move(tempFile, fnname);
			
			
			
			
		}
		
		/// <summary>
		/// Accepts the file only when it is non-empty and was written within the last six days. Up
		/// to 256 bytes are parsed as a Version, and text that does not parse throws.
		/// </summary>
		private bool readSetupInfo(string setupFileName, out Version version)
		{
			version = null;
			using (FileStream setupFile = new FileStream(setupFileName, FileMode.OpenOrCreate)) {
				if (setupFile.Length > 0 && File.GetLastWriteTime(setupFileName).AddDays(6) > DateTime.Now) {
					
					
					
					byte[] myversion = new byte[256];
					int mnchars = setupFile.Read(myversion, 0, myversion.Length);
					
					version = new Version(Encoding.UTF8.GetString(myversion, 0, mnchars));
					
					return true;
				}
		
				return false;
			}
		}
		
		/// <summary>
		/// Reads a status file from the welmezo caches folder. It returns true only when the file
		/// has non-whitespace text, which is returned as aurl.
		/// </summary>
		private static bool readStatusInfo(string infofilename, out string aurl)
		{
			
			aurl = null;
			NSFileManager nsFileManager = NSFileManager.DefaultManager;
			string appfolder = System.IO.Path.Combine(nsFileManager.GetUrls(NSSearchPathDirectory.CachesDirectory, NSSearchPathDomain.User)[0].Path, "welmezo");
			string infofile = System.IO.Path.Combine(appfolder, infofilename);
			if (readFromStatusInfoFile(infofile, out aurl)) {
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Deleting the old copy before downloading means a failed download cannot leave a stale
		/// status or disaster page to be shown.
		/// </summary>
		private static void removeStatusInfo(string infofilename) {
			NSFileManager nsFileManager = NSFileManager.DefaultManager;
		
			string appfolder = System.IO.Path.Combine(nsFileManager.GetUrls(NSSearchPathDirectory.CachesDirectory, NSSearchPathDomain.User)[0].Path, "welmezo");

			string infofile = System.IO.Path.Combine(appfolder, infofilename);
			if (File.Exists(infofile)) {
				File.Delete(infofile);
			}
		}
		
		/// <summary>
		/// At most 2048 bytes are read. OpenOrCreate creates an empty file if none exists, and that
		/// empty file reads as false.
		/// </summary>
		private static bool readFromStatusInfoFile(string infoFileName, out string aurl)
		{
			aurl = null;
			using (FileStream setupFile = new FileStream(infoFileName, FileMode.OpenOrCreate)) {
				if (setupFile.Length > 0) {
					byte[] mystatusbytes = new byte[2048];
					int mnchars = setupFile.Read(mystatusbytes, 0, mystatusbytes.Length);
					aurl = Encoding.UTF8.GetString(mystatusbytes, 0, mnchars);
		
					return !string.IsNullOrWhiteSpace(aurl);
				}
		
				return false;
			}
		}
		
		/// <summary>
		/// Accepts only a non-empty file whose path contains "jnlp.". It returns the first
		/// supported module whose name ends the path.
		/// </summary>
		public bool extractModuleFromFile(string file, out BrarivanJNLP jnlpmodule, out string localjnlpfile)
		{
			jnlpmodule = null;
			localjnlpfile = null;
			if (file == null) {
				return false;
			}
			if (!file.Contains("jnlp.")) {
				return false;
			}
			try {
				using (FileStream FS = new FileStream(file, FileMode.Open)) {
					if (FS.Length <= 0) {
						return false;
					}
				}
			} catch
			{
				return false;
			}
			var result = SupportedJNLP.SupportedJNLPs.First(arg => file.EndsWith(arg.module));
			if (result != null) {

				jnlpmodule = result;
				localjnlpfile = file;
				return true;
			} else {
				return false;	
			}
			
		}
		
		/// <summary>
		/// Any exception from parsing yields false, a null module and query, and the system UI
		/// language and region.
		/// </summary>
		static bool extractModuleFromURL(string command, out BrarivanJNLP jnlpmodule, out string query, out string language, out string region)
		{
			try {
				return extractModuleFromURL0(command, out jnlpmodule, out query, out language, out region);
			} catch
			{
			}
			jnlpmodule = null;
			query = null;
			language = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
			region = new RegionInfo(CultureInfo.CurrentUICulture.Name).TwoLetterISORegionName;

			return false;
		}
		
		static bool extractModuleFromURL0(string command, out BrarivanJNLP jnlpmodule, out string query, out string language, out string region)
		{
			jnlpmodule = null;
			query = "";
			language = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
			region = new RegionInfo(CultureInfo.CurrentUICulture.Name).TwoLetterISORegionName;
			
			bool isTEST = false;
			bool isTEST8 = false;
			bool isSMC = false;
			bool isSMCPILOT = false;
			bool isLanguageSet = false;
			bool isRegionSet = false;
			bool sslOff = false;
			ENVTYPE envtype = ENVTYPE.PROD; 
			SMCTYPE smctype = SMCTYPE.OFF;
			if (command == null) {
				return false;
			}
			if (!command.StartsWith("welmezo://")) {
				return false;
			}
			
			if (command.IndexOf("?") > 0) {
				query = command.Substring(command.IndexOf("?"));
				// FIVID, LAUNCHTYPE and OMITSPLASH values from the caller are removed, so the
				// fixed values appended below are the only ones.
				query = Regex.Replace(query, @"[\&?|\??](?i)FIVID=SEID[a-zA-Z0-9_]*", "");
				query = Regex.Replace(query, @"[\&?|\??](?i)LAUNCHTYPE=[a-zA-Z0-9_]*", "");
				query = Regex.Replace(query, @"[\&?|\??](?i)OMITSPLASH=[a-zA-Z0-9_]*", "");
				
				command = command.Substring(0, command.IndexOf("?"));
				Regex.IsMatch(query, @"[\&?|\??](?i)DENV=DEV");
				isTEST = Regex.IsMatch(query, @"[\&?|\??](?i)DENV=TE?ST");
				isTEST8 = Regex.IsMatch(query, @"[\&?|\??](?i)DENV=TE?ST8");
				isSMC = Regex.IsMatch(query, @"[\&?|\??](?i)SMC=ON");
				isSMCPILOT = Regex.IsMatch(query, @"[\&?|\??](?i)SMC=PILOT");
				
				// SSL is turned off only together with a test environment.
				sslOff = isTEST && Regex.IsMatch(query, @"[\&?|\??](?i)SSL=OFF");
				
				
				
				// The trailing "&" lets the pattern match a parameter at the end of the query.
				// Exactly one match splits into three parts, with the unescaped value at index 1.
				string[] languageSplit = Regex.Split(query + "&", @"[\&?|\??](?i)language=([^\&]*)[\&?]");
				string[] regionSplit = Regex.Split(query + "&", @"[\&?|\??](?i)region=([^\&]*)[\&?]");
				
				if (languageSplit != null && languageSplit.Length == 3) {
					language = Uri.UnescapeDataString(languageSplit [1]); 
					isLanguageSet = true;
				}
				if (regionSplit != null && regionSplit.Length == 3) {
					region = Uri.UnescapeDataString(regionSplit [1]); 
					isRegionSet = true;
				}
				
				
				
			}
			
			// Adds LAUNCHTYPE=protocol and OMITSPLASH=true. Language and region are added only
			// when the URL did not set them, and VHANDLER always carries the bundle version.
			query += (query.StartsWith("?") ? "&" : "?") + "LAUNCHTYPE=protocol";
			query += (query.StartsWith("?") ? "&" : "?") + "OMITSPLASH=true";
			if (!isLanguageSet) {
				query += (query.StartsWith("?") ? "&" : "?") + "language=" + language;
			}
			if (!isRegionSet) {
				query += (query.StartsWith("?") ? "&" : "?") + "region=" + region;
			}
			
			Version version = new Version(NSBundle.MainBundle.InfoDictionary["CFBundleVersion"].ToString());
			query += (query.StartsWith("?") ? "&" : "?") + "VHANDLER=" + Uri.EscapeDataString(version.ToString());
			
			
			List<string> vector = new List<string>();
			vector.AddRange(Regex.Split(command.Substring("welmezo://".Length), "/"));
			if (vector.Count < 1)
				return false;
			
			
			// DENV=TEST, TST, TEST8 and TST8 all select the TST8 environment.
			if (isTEST8 || isTEST) {
				envtype = ENVTYPE.TST8;
			}
			if (isSMC) {
				smctype = SMCTYPE.ON;
			} else if (isSMCPILOT) {
				smctype = SMCTYPE.PILOT;
			}
			
			
			// First looks for an exact webapp and module match, case-insensitive. Failing that, it
			// uses the webapp's default module. The chosen entry is copied with the environment,
			// SMC mode and SSL setting.
			if (vector.Count >= 2 && vector [0] != null && vector [1] != null) {
				var result = SupportedJNLP.SupportedJNLPs.FirstOrDefault(arg => arg.webapp.Equals(vector [0], StringComparison.OrdinalIgnoreCase) && arg.module.Equals(vector [1], StringComparison.OrdinalIgnoreCase));
				if (result != null) {
					jnlpmodule = result.getCopy(envtype, smctype, sslOff);
					return true;
				}
			} 
			if (vector.Count >= 1 && vector [0] != null) {
				var result = SupportedJNLP.SupportedJNLPs.FirstOrDefault(arg => arg.webapp.Equals(vector [0], StringComparison.OrdinalIgnoreCase) && arg.IsDefault);
				if (result != null) {
					jnlpmodule = result.getCopy(envtype, smctype, sslOff);
					return true;
				}
			}
			
			return false;
		
		}
		
		
		/// <summary>
		/// Shows an alert on the UI thread and blocks the caller until it is dismissed. It must be
		/// called from a worker thread, because the alert task is queued to the main thread.
		/// </summary>
		private void MessageBoxShow(string amsg)
		{
			bool[] alertMutex = new bool[1];
			Task.Factory.StartNew(() => {

				NSAlert nsAlert = new NSAlert
				{
					InformativeText = amsg
				};
				nsAlert.AddButton("OK");
				nsAlert.RunModal();
				// The flag covers the case where the alert closes before the caller reaches
				// Monitor.Wait, so the caller never waits for a pulse that has already happened.
				lock (alertMutex) {
					alertMutex [0] = true;
					Monitor.PulseAll(alertMutex);
				}
			}, CancellationToken.None, TaskCreationOptions.None, _uiScheduler);
			lock (alertMutex) {
				if (!alertMutex [0])
					Monitor.Wait(alertMutex);
			}
		
		}
		/// <summary>
		/// Shows a localized two-button alert and blocks like MessageBoxShow. It returns true only
		/// when the first, confirming button is clicked.
		/// </summary>
		private bool askUsr4Update(string msgid, string oktxtid, string canceltxtid)
		{
			
			nint result = -1;
			bool[] alertMutex = new bool[1];

			Task.Factory.StartNew(() => {
				NSAlert nsAlert = new NSAlert();
				nsAlert.MessageText = NSBundle.MainBundle.LocalizedString(msgid, "");
			
		
				nsAlert.AddButton(NSBundle.MainBundle.LocalizedString(oktxtid, ""));
				nsAlert.AddButton(NSBundle.MainBundle.LocalizedString(canceltxtid, ""));
				result = nsAlert.RunModal();
				lock (alertMutex) {
					alertMutex [0] = true;
					Monitor.PulseAll(alertMutex);
				}

			}, CancellationToken.None, TaskCreationOptions.None, _uiScheduler);
			lock (alertMutex) {
				if (!alertMutex [0])
					Monitor.Wait(alertMutex);
			}
			if (result == (int)NSAlertButtonReturn.First)
				return true;
			return false;
		
		}
		
		/// <summary>
		/// Opens the help redirect page in the default browser with the error code appended.
		/// Failures to start the browser are ignored.
		/// </summary>
		private static void handleError(string error)
		{
			try {
				Process.Start(new ProcessStartInfo("https://redirect.vendor.example/?to=help&for=launcher&show=" + error) { UseShellExecute = true });
			} catch
			{
			}
		
		}


		/// <summary>
		/// isssl picks https or http for the version file address.
		/// </summary>
		private static string getVersionInfoURL(Version currentversion, bool isssl)
		{
			return getInfoURL("http" + (isssl ? "s" : "") + "://www.vendor.example/downloads/launcher/version_macosx.txt", currentversion);
		}
		
		private static string getDesasterInfoURL(Version currentversion, bool isssl)
		{
			return getInfoURL("http" + (isssl ? "s" : "") + "://status.vendor.example/_clients/launcher/desaster_macosx.txt", currentversion);
		}
		private static string getStatusInfoURL(Version currentversion, bool isssl)
		{
			return getInfoURL("http" + (isssl ? "s" : "") + "://status.vendor.example/_clients/launcher/status_macosx.txt", currentversion);
		}

		/// <summary>
		/// Appends the current version and an optional user value from user defaults. It also adds
		/// an optional serial from FoodAppUtils.getSerial and the OS platform, version, service
		/// pack and bitness as escaped query parameters. Empty values are left out.
		/// </summary>
		private static string getInfoURL(string infoUrl, Version currentversion)
		{
			
			OperatingSystem os = Environment.OSVersion;
			string usrhash = null;
			string serialnumber = null;
			try {
				usrhash = Foundation.NSUserDefaults.StandardUserDefaults.StringForKey("welmeZo.usr");
			} catch
			{
				usrhash = null;
			}
			
			try {
				serialnumber = FoodAppUtils.getSerial(System.IO.Path.Combine(NSFileManager.DefaultManager.GetUrls(NSSearchPathDirectory.CachesDirectory, NSSearchPathDomain.User)[0].Path, "welmezo"));
			} catch
			{
				serialnumber = null;
			}


			return infoUrl + "?current=" + Uri.EscapeDataString(currentversion.ToString())
                + (!string.IsNullOrWhiteSpace(usrhash) ? "&usr=" + Uri.EscapeDataString(usrhash) : "")
                + (!string.IsNullOrWhiteSpace(serialnumber) ? "&serial=" + Uri.EscapeDataString(serialnumber) : "")
                + ((os != null && !string.IsNullOrWhiteSpace(os.Platform.ToString())) ? "&platform=" + Uri.EscapeDataString(os.Platform.ToString()) : "")
                + ((os != null && os.Version != null && !string.IsNullOrWhiteSpace(os.Version.ToString())) ? "&osversion=" + Uri.EscapeDataString(os.Version.ToString()) : "")
                + ((os != null && os.ServicePack != null && !string.IsNullOrWhiteSpace(os.ServicePack)) ? "&osservicepack=" + Uri.EscapeDataString(os.ServicePack) : "")
				+ "&osarch=" + (Environment.Is64BitOperatingSystem ? "64" : "32");

			
		}
		
		/// <summary>
		/// Returns -1 when a disaster page was published and shown, which stops the launch.
		/// Otherwise it returns 0. A status page is shown only once per distinct content: the MD5
		/// of its text names a .status marker file, and the page opens only when that marker does
		/// not exist yet.
		/// </summary>
		private int getAndShowStatusInfo(Version currentversion, bool isssl)
		{

			try {
				removeStatusInfo("desaster.info");
				downloadSetup(getDesasterInfoURL(currentversion, isssl), "desaster.info");
			
				string desasterpage;
				if (readStatusInfo("desaster.info", out desasterpage)) {
				
				
					Plugin._main("?href=" + Uri.EscapeDataString(desasterpage) + "&codebase=123", _uiScheduler, this);
					return -1;
				}

			
			} catch
			{
			
			}
		
		
			try {

				removeStatusInfo("status.info");
				downloadSetup(getStatusInfoURL(currentversion, isssl), "status.info");
				
				string statuspage;
				
				if (readStatusInfo("status.info", out statuspage)) {
					byte[] bytes = new UTF8Encoding().GetBytes(statuspage);
					string statuspageFilename = BitConverter.ToString(((HashAlgorithm)CryptoConfig.CreateFromName("MD5")).ComputeHash(bytes)).Replace("-", string.Empty).ToLower();
					NSFileManager nsFileManager = NSFileManager.DefaultManager;
					String brarivanAppPath = nsFileManager.GetUrls(NSSearchPathDirectory.CachesDirectory, NSSearchPathDomain.User)[0].Path;
					
					brarivanAppPath = Path.Combine(brarivanAppPath, "welmezo");
					String statusFileName = Path.Combine(brarivanAppPath, statuspageFilename + ".status");
					if (!File.Exists(statusFileName)) {
					
						File.Copy(Path.Combine(brarivanAppPath, "status.info"), statusFileName, true);



						Plugin._main("?href=" + Uri.EscapeDataString(statuspage) + "&codebase=123", _uiScheduler, this);
					}
				}
			} catch
			{
			}
			
			return 0;
		}
		
		
		/// <summary>
		/// Reads the jar list, main class and title from the JNLP. It deletes cached jars not
		/// accessed for three months and downloads any missing jar into the caches folder. It
		/// returns the local paths in the JNLP's order, which becomes the classpath order.
		/// </summary>
		private IList<string> aquireUsedJars4EmbeddedStart(string hosturi, string jnlpfile, out string mainclass, out string title)
		{
			
			mainclass = null;
			title = null;

			NSFileManager nsFileManager = NSFileManager.DefaultManager;
			string brarivanAppPath = nsFileManager.GetUrls(NSSearchPathDirectory.CachesDirectory, NSSearchPathDomain.User)[0].Path;
			
			
			brarivanAppPath = System.IO.Path.Combine(brarivanAppPath, "welmezo");
			
			
			try {
				System.IO.Directory.GetFiles(brarivanAppPath).Select((string f) => new FileInfo(f)).Where((FileInfo f) => f.LastAccessTime < DateTime.Now.AddMonths(-3)
				                                       && !string.IsNullOrWhiteSpace(f.Extension) && (f.Extension.Equals(".jar"))).ToList().ForEach((FileInfo f) => deleteJNLPFile(f));
			} catch
			{
			}
			

			
			
			string content = File.ReadAllText(jnlpfile);
			// Split also returns the captured main="true" groups and the text between elements.
			// Only entries ending in ".jar" are used below.
			string[] splittedJars = Regex.Split(content, @"<jar href=""([a-zA-Z0-9\.\-]*\.jar)""(?i)(| main=""true"")\/>");
			
			string[] splittedMainClass = Regex.Split(content, @"<application-desc main-class=""([a-zA-Z0-9\.\-]*)"">");
			string[] splittedTitle = Regex.Split(content, @"<title>(.*?)<\/title>");
			
			if (splittedMainClass != null && splittedMainClass.Length == 3) {
				mainclass = splittedMainClass [1]; 
			}
			if (splittedTitle != null && splittedTitle.Length == 3) {
				title = System.Net.WebUtility.HtmlDecode(splittedTitle [1]); 
			}
			
			if (splittedJars == null)
				return null;
			
			
			Uri uri = new Uri(hosturi);
			
			IList<string> jars = new List<string>();
			
			foreach (string jarname in splittedJars) {
				if (!string.IsNullOrEmpty(jarname) && jarname.EndsWith(".jar")) {
					// Because the relative path starts with "/", the path of hosturi is dropped.
					// Only its scheme, host and port are kept before /codebase/.
					Uri downloaduri = new Uri(uri, "/codebase/" + jarname);
					
					string localjarFileNameApp = System.IO.Path.Combine(brarivanAppPath, jarname);
					
					jars.Add(localjarFileNameApp);
					
					// A jar already on disk is never downloaded again, so a changed jar with the
					// same name keeps its cached copy.
					if (!File.Exists(localjarFileNameApp)) {
					
						DownloadFile(downloaduri.AbsoluteUri, localjarFileNameApp);
					}
					
					
				}
			}
			
			
			return jars;
		
		}
		
		/// <summary>
		/// Returns each JNLP argument of the form name="value", HTML-decoded, followed by the
		/// commands preserved from the command line.
		/// </summary>
		private static IList<string> aquireParameters4EmbeddedStart(string hosturi, string jnlpfile, IList<string> preservedcmdargs)
		{
			
			string content = File.ReadAllText(jnlpfile);
			string[] splitted = Regex.Split(content, @"<argument>(.*?)<\/argument>");
			
			
			if (splitted == null)
				return preservedcmdargs;
			Uri uri = new Uri(hosturi);
			IList<string> pcommands = new List<string>();
			foreach (string item in splitted) {
				if (!string.IsNullOrEmpty(item) && item.Contains("=\"") && item.EndsWith("\"")) {
					pcommands.Add(System.Net.WebUtility.HtmlDecode(item));
					
				}
			}
			
			
			foreach (string preservedarg in preservedcmdargs) {
				pcommands.Add(preservedarg);
			}
			return pcommands;
		
		}

		private void ReleaseDesignerOutlets()
		{
		}


	}
}
