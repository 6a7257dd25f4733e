/*
 * Checks how the launcher turns a link or a command line into a Java start. It covers which server
 * and JNLP file the module catalogue picks and which vendor requests are made. It also checks the
 * printed java command line, and which help page opens for an unknown module, a network failure or
 * a newer launcher. The catalogue theory calls SupportedJNLP directly. The other tests start the
 * program through Run and read its output after it ends by itself, with no quit sent.
 */
using com.biz.brarivan.cloud.jnlp;
using Xunit;

namespace welmezo.Tests
{
    public class LauncherTests
    {
        /// <summary>
        /// Launcher version file in Run.Www's host/path layout; a newer number here triggers the
        /// update question.
        /// </summary>
        const string VersionFile = "www.vendor.example/downloads/launcher/version_macosx.txt";

        /// <summary>
        /// SMC ON with Java 1.8.0_265 and PILOT with 10.0.2 both get smc.jnlp, PILOT on srv9, while
        /// Java 1.7.0 falls back to order.jnlp; avoidSSL true turns the TST8 row to http, and the
        /// other rows keep https.
        /// </summary>
        [Theory]
        [InlineData("sellyorder", ENVTYPE.PROD, SMCTYPE.ON, "1.8.0_265", false, "https://srv4.alpha.example/codebase/order/smc.jnlp")]
        [InlineData("sellyorder", ENVTYPE.PROD, SMCTYPE.PILOT, "10.0.2", false, "https://srv9.alpha.example/codebase/order/smc.jnlp")]
        [InlineData("sellyorder", ENVTYPE.PROD, SMCTYPE.ON, "1.7.0", false, "https://srv4.alpha.example/codebase/order/order.jnlp")]
        [InlineData("sellyorder", ENVTYPE.TST8, SMCTYPE.OFF, "1.8", true, "http://order8.beta.example/codebase/order/order.jnlp")]
        [InlineData("ordermonitor", ENVTYPE.TST8, SMCTYPE.ON, "1.8", false, "https://connect8.beta.example/codebase/sclif/sclif.jnlp")]
        [InlineData("kgo-edu", ENVTYPE.TST8, SMCTYPE.OFF, "1.8", false, "https://kgo-edu.theta.example/codebase/kgo/kgoapp.jnlp")]
        public void CatalogueChoosesServerAndFileBySmcJvmEnvironmentAndSsl(string module, ENVTYPE env, SMCTYPE smc, string jvm, bool avoidSSL, string expected)
        {
            // First throws if the module is missing from the catalogue; getCopy fixes environment,
            // SMC and SSL, and the JVM version then picks the server and the file.
            var entry = SupportedJNLP.SupportedJNLPs.First(j => j.module == module).getCopy(env, smc, avoidSSL);

            Assert.Equal(expected, entry.getRemoteUri(jvm).AbsoluteUri + entry.getJNLPFile(jvm));
        }

        [Fact]
        public void LinkLaunchesModuleWithBundledJava()
        {
            using var run = new Run(null, null, "welmezo://sellyorder/sellyorder/?SMC=ON");
            var output = run.Finish();

            Assert.Contains("vendor: GET https://srv4.alpha.example/codebase/order/smc.jnlp?SMC=ON&", output);
            Assert.Contains("window: MainWindow shown", output);
            // The classpath joins the two jars from the caches folder with ':'.
            var jars = Path.Combine(run.CachesFolder, "sellyorder-smc.jar") + ":" + Path.Combine(run.CachesFolder, "sellycommon.jar");
            Assert.Contains("java: '-cp' '" + jars + "' '-Xdock:name=Selly Order SMC' ", output);
            Assert.Contains("'-Xdock:icon=" + Path.Combine(Run.Top, "src", "bin", "welmezo.app", "Images", "sellyorder_icon.png") + "' ", output);
            // The main class gets the codebase as HOST and the next JNLP file as JNLPHREF, which
            // is then fetched.
            Assert.Contains("'com.biz.brarivan.sellyorder.SmcMain' 'HOST=\"https://srv4.alpha.example/codebase/order/\"' 'JNLPHREF=\"idsmc.jnlp\"'", output);
            Assert.Contains("vendor: GET https://srv4.alpha.example/codebase/order/idsmc.jnlp?", output);
            // The bundled JRE must be unpacked into the caches folder.
            Assert.True(File.Exists(Path.Combine(run.CachesFolder, "jre.osx", "jdk8u265-b01-jre", "Contents", "Home", "bin", "java")));
            // The link that started the program is logged in log.txt.
            Assert.Contains("welmezo://sellyorder/sellyorder/?SMC=ON", File.ReadAllText(Path.Combine(run.CachesFolder, "log.txt")));
        }

        /// <summary>
        /// An unknown submodule falls back to the webapp default, order.jnlp and OrderMain; SSL=OFF
        /// keeps the production server and version check on https but turns both to http for TST8.
        /// </summary>
        [Theory]
        [InlineData("welmezo://sellyorder/nosuch/?SSL=OFF", "https://www.vendor.example/", "https://srv4.alpha.example/codebase/order/order.jnlp?SSL=OFF&", "'com.biz.brarivan.sellyorder.OrderMain' 'HOST=\"https://srv4.alpha.example/codebase/order/\"'")]
        [InlineData("welmezo://sellyconnect/download8/?DENV=TST8&SSL=OFF", "http://www.vendor.example/", "http://order8.beta.example/codebase/download8/smcconnect8.jnlp?DENV=TST8&SSL=OFF&", "'HOST=\"http://order8.beta.example/codebase/download8/\"'")]
        public void UnknownModuleTakesTheWebappsDefaultAndSslOffHoldsOnlyForTestServers(string link, string versionServer, string jnlp, string main)
        {
            using var run = new Run(null, null, link);
            var output = run.Finish();

            Assert.Contains("vendor: GET " + versionServer + "downloads/launcher/version_macosx.txt?", output);
            Assert.Contains("vendor: GET " + jnlp, output);
            Assert.Contains(main, output);
        }

        [Fact]
        public void Connect8CommandLineStartsDownloadModuleWithItsArguments()
        {
            // The first word names the module; --environment:TST8 becomes DENV=TST8 next to
            // SMC=ON, and the other options go to Java as '--target="/tmp/x"' and '--verbose'.
            using var run = new Run(null, null, "download", "--environment:TST8", "--target:/tmp/x", "--verbose");
            var output = run.Finish();

            Assert.Contains("vendor: GET https://order8.beta.example/codebase/download8/smcconnect8.jnlp?SMC=ON&DENV=TST8&", output);
            // A newline is added so the expected text, which ends with one, also matches when it
            // is the last output line, which pins '--verbose' as the last argument.
            Assert.Contains("'JNLPHREF=\"idconnect8.jnlp\"' 'PORTALURL=\"https://portal.vendor.example/portal/start.jsp?app=download8\"' '--target=\"/tmp/x\"' '--verbose'\n", output + "\n");
        }

        [Fact]
        public void UnknownModuleOpensItsHelpPage()
        {
            using var run = new Run(null, null, "welmezo://nosuch/");
            var output = run.Finish();

            Assert.Contains("browser: https://redirect.vendor.example/?to=help&for=launcher&show=ERR_MODULE_UNKNOWN", output);
            // An unknown module must not start Java at all.
            Assert.DoesNotContain("java:", output);
        }

        [Theory]
        [InlineData("1", true)]
        [InlineData("2", false)]
        public void NewerVersionAsksToUpdateFirst(string answer, bool update)
        {
            // 9.1 is served as the newest launcher version, so the update alert comes before any
            // launch.
            using var run = new Run(null, Run.Www((VersionFile, "9.1")), "welmezo://sellyorder/");
            run.WaitFor("alert:   [1] Install now  [2] Not yet");
            run.Send(answer);
            var output = run.Finish();

            // Install now opens the download help page and skips the launch; Not yet launches as
            // usual.
            Assert.Equal(update, output.Contains("browser: https://redirect.vendor.example/?to=help&for=launcher&show=downloadapp"));
            Assert.Equal(!update, output.Contains("java: "));
        }

        [Fact]
        public void NetworkFailureOpensItsHelpPage()
        {
            using var run = new Run(null, null, "welmezo://sellyorder/sellyorder/?DENV=TST8");
            var output = run.Finish();

            Assert.Contains("vendor: GET https://order8.beta.example/codebase/order/order.jnlp?DENV=TST8&", output);
            // After the TST8 request the network help page must open.
            Assert.Contains("browser: https://redirect.vendor.example/?to=help&for=launcher&show=ERR_NETWORKORPROXY_ISSUE", output);
        }
    }
}
