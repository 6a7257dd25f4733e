/*
 * Describes launchable modules by webapp and module name, each with display data and a list of
 * server rows keyed by environment and SMC mode, and turns one row into a remote URI and JNLP file
 * name. Entries built by the public constructor start at PROD with SMC OFF and SSL on; getCopy
 * produces an instance bound to another environment, SMC mode and SSL choice, sharing the same row
 * objects. getRemoteUri and getJNLPFile run the same selection, using the caller's Java version
 * string to decide whether an SMC row may replace the SMC-OFF row. SupportedJNLP holds the fixed
 * catalogue of entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO.Compression;

namespace com.biz.brarivan.cloud.jnlp
{
    /// <summary>
    /// Every property setter is private and the row list is filled only by the constructors, so an
    /// instance keeps its environment and rows; a different environment needs a new instance from
    /// getCopy.
    /// </summary>
    public class BrarivanJNLP
    {
        /// <summary>
        /// Passed to every UriSelector.getUri call; true unless the instance was copied with
        /// avoidSSL set.
        /// </summary>
        private bool IsSSL
        {
            get;
            set;
        }

        public string webapp
        { 
            get;
            private set;
        }

        public string module 
        { 
            get;
            private set;
        }

        public string DisplayName 
        {
            get;
            private set;
        }

        public bool IsDefault 
        {
            get;
            private set; 
        }

        public string icon 
        {
            get;
            private set; 
        }

        public string logo 
        {
            get;
            private set; 
        }
            
        /// <summary>
        /// Row order matters: selection takes the first matching row, so of two rows with the same
        /// environment and SMC mode only the earlier one is ever used.
        /// </summary>
        private IList < UriSelector > env2UriList = new List < UriSelector > ();

        /// <summary>
        /// Environment whose rows are preferred; the public constructor sets PROD, and only the
        /// copy constructor sets anything else.
        /// </summary>
        public ENVTYPE DENV {
            get;
            private set; 
        }

        /// <summary>
        /// At OFF, the public constructor's value, no SMC row is looked up and the Java version
        /// string is ignored.
        /// </summary>
        public SMCTYPE SMC {
            get;
            private set; 
        }

        /// <summary>
        /// Stores the display data as given, nulls included, and copies the selectors into this
        /// instance's own list in array order; uriSelectors must not be null, since iterating a
        /// null array throws NullReferenceException.
        /// </summary>
        public BrarivanJNLP (string webapp, string module, string DisplayName, string icon, string logo, bool isDefault, UriSelector[] uriSelectors)
        {
            this.webapp = webapp;
            this.module = module;
            this.DisplayName = DisplayName;
            this.IsDefault = isDefault;
            this.icon = icon;
            this.logo = logo;
            this.DENV = ENVTYPE.PROD;
            this.SMC = SMCTYPE.OFF;
            this.IsSSL = true;
            foreach(UriSelector f in uriSelectors)
                this.env2UriList.Add(f);
        }

        /// <summary>
        /// A catalogue entry known only by webapp and module, such as the settings and plugin
        /// entries: no display name, images or servers.
        /// </summary>
        protected BrarivanJNLP(string webapp, string module)
            : this(webapp, module, null, null, null, false, new UriSelector[0])
        {
        }

        /// <summary>
        /// Same as the four-argument copy with avoidSSL false, so the copy has IsSSL true whatever
        /// ajnlp had.
        /// </summary>
        protected BrarivanJNLP(BrarivanJNLP ajnlp, ENVTYPE currentenv, SMCTYPE currentsmc)
            : this(ajnlp, currentenv, currentsmc, false)
        {
        }

        /// <summary>
        /// Takes the descriptive fields from ajnlp but the environment, SMC mode and SSL choice
        /// from the arguments; ajnlp's own DENV, SMC and IsSSL are not carried over.
        /// </summary>
        protected BrarivanJNLP(BrarivanJNLP ajnlp, ENVTYPE currentenv, SMCTYPE currentsmc, bool avoidSSL)
        {
            this.webapp = ajnlp.webapp;
            this.module = ajnlp.module;
            this.DisplayName = ajnlp.DisplayName;
            this.IsDefault = ajnlp.IsDefault;
            this.icon = ajnlp.icon;
            this.logo = ajnlp.logo;
            this.DENV = currentenv;
            this.SMC = currentsmc;
            this.IsSSL = !avoidSSL;

            // The list is new, so the two instances never share it, but the UriSelector objects in
            // it are the same objects as in ajnlp.
            foreach (UriSelector f in ajnlp.env2UriList)
                this.env2UriList.Add(f);
        }

        /// <summary>
        /// Example: getCopy(ENVTYPE.TST8, SMCTYPE.PILOT, true) on the sellyorder catalogue entry
        /// gives an instance with DENV TST8, SMC PILOT and IsSSL false, while the catalogue entry
        /// itself stays at PROD and OFF.
        /// </summary>
        public virtual BrarivanJNLP getCopy(ENVTYPE currentenv, SMCTYPE currentsmc, bool avoidSSL)
        {
            return new BrarivanJNLP(this, currentenv, currentsmc, avoidSSL);
        }

        /// <summary>
        /// Assigns both outputs on every call: defselector gets the SMC-OFF row to fall back on,
        /// and smcselector gets the row for the current SMC mode, or null when SMC is OFF, the Java
        /// version is not 8, 9 or 10, or no row matches.
        /// </summary>
        private void getUriSelector(string strjvm, out UriSelector defselector, out UriSelector smcselector)
        {
            // If no entry matches the current environment, the first SMC-OFF entry of another
            // environment is taken, so a module with only a PROD row keeps its one server.
            defselector = env2UriList.Where(f => (f.env == this.DENV && f.smc == SMCTYPE.OFF)).FirstOrDefault()
                ?? env2UriList.Where(f => f.smc == SMCTYPE.OFF).FirstOrDefault();
            // Null tells getRemoteUri and getJNLPFile to use defselector instead.
            smcselector = null;
            // With SMC OFF the version string is never parsed.
            if (this.SMC == SMCTYPE.OFF)
                return;
            // Any exception inside leaves smcselector null, so the caller falls back to the
            // SMC-OFF row without an error.
            try
            {
                JVMTYPE jvm = getJVMTYPE(strjvm);
                // Example: "1.8.0_151" maps to JVM18 and allows the SMC row; "1.7.0_80" maps to
                // JVM16 and keeps the default row.
                if (jvm == JVMTYPE.JVM18 || jvm == JVMTYPE.JVM19 || jvm == JVMTYPE.JVM110) {
                
                    // Unlike the default row there is no cross-environment fallback here: an entry
                    // with no row for this environment and SMC mode, such as ordermonitor, gets
                    // null and uses its SMC-OFF row.
                    smcselector = env2UriList.Where(f => (f.env == this.DENV && f.smc == this.SMC)).FirstOrDefault();
                }
            }
            catch
            {
                // do nothing
            }
        }

        /// <summary>
        /// Maps a Java version string to a JVMTYPE, treating blank, unrecognised and older versions
        /// alike as JVM16.
        /// </summary>
        private JVMTYPE getJVMTYPE(string strjvm)
        {
            // A null, empty or whitespace-only version therefore never unlocks an SMC row.
            if (string.IsNullOrWhiteSpace(strjvm))
                return JVMTYPE.JVM16;
            // Handles both the "1.x" numbering and the plain major-number form, so "1.9" and
            // "9.0.4" both give JVM19.
            if (strjvm.StartsWith("1.")) {
                if (strjvm.StartsWith("1.8"))
                    return JVMTYPE.JVM18;
                if (strjvm.StartsWith("1.9"))
                    return JVMTYPE.JVM19;
            } else {
                // Only prefixes are tested: "10.0.1" gives JVM110, while "11.0.2" does not start
                // with "1." and matches neither test here, so it falls through to JVM16.
                if (strjvm.StartsWith("9"))
                    return JVMTYPE.JVM19;
                if (strjvm.StartsWith("10"))
                    return JVMTYPE.JVM110;
            }
            return JVMTYPE.JVM16;
        }

        /// <summary>
        /// Returns the SMC row's URI when one was selected, otherwise the default row's, either way
        /// built with this instance's IsSSL.
        /// </summary>
        public Uri getRemoteUri(string strjvm)
        {
            UriSelector defselector;
            UriSelector smcselector;

            getUriSelector(strjvm, out defselector, out smcselector);
            if (smcselector != null)
                return smcselector.getUri(IsSSL);
            // If the entry has no SMC-OFF row at all, as with an empty row list, defselector is
            // null here and the call throws NullReferenceException.
            return defselector.getUri(IsSSL);
        }

        /// <summary>
        /// Example: a PROD copy of sellyorder with SMC PILOT and version "1.8.0" yields "smc.jnlp"
        /// from the srv9 row; with version "1.7" it yields "order.jnlp" from the srv4 row.
        /// </summary>
        public string getJNLPFile(string strjvm)
        {
            UriSelector defselector;
            UriSelector smcselector;

            getUriSelector(strjvm, out defselector, out smcselector);
            if (smcselector != null) {
                return smcselector.jnlpfile;
            }
            // Same null case as getRemoteUri: with no SMC-OFF row this throws
            // NullReferenceException.
            return defselector.jnlpfile;
        }
    }

    /// <summary>
    /// Entries appear in this fixed order; those built with the public constructor start at PROD,
    /// SMC OFF and SSL on, so callers take a getCopy for other settings. Only the three sellyorder
    /// modules and connect8, download8 and upload8 carry PILOT and ON rows, and IsDefault is true
    /// on four entries: sellyorder, sellymenue, catalog and info.
    /// </summary>
    public static class SupportedJNLP
	{
		/// <summary>
		/// Entries without an SMC PILOT or ON row always use their SMC-OFF row; kgo-edu has only a
		/// PROD row, so choosing TST8 for it takes that row.
		/// </summary>
		public static readonly IList<BrarivanJNLP> SupportedJNLPs = new List<BrarivanJNLP>(new[]
		{
            new BrarivanJNLP("sellyorder", 
				"sellyorder", 
				"string/sellyorder_module", 
				"Images/sellyorder_icon.png", 
				"Images/sellyorder_logo", true, new UriSelector[] {
                new UriSelector(ENVTYPE.PROD, SMCTYPE.OFF, new Uri("https://srv4.alpha.example/codebase/order/"), "order.jnlp"),
                new UriSelector(ENVTYPE.PROD, SMCTYPE.PILOT, new Uri("https://srv9.alpha.example/codebase/order/"), "smc.jnlp"),
                new UriSelector(ENVTYPE.PROD, SMCTYPE.ON, new Uri("https://srv4.alpha.example/codebase/order/"), "smc.jnlp"),
                new UriSelector(ENVTYPE.TST8, SMCTYPE.OFF, new Uri("https://order8.beta.example/codebase/order/"), "order.jnlp"),
                new UriSelector(ENVTYPE.TST8, SMCTYPE.PILOT, new Uri("https://order8.beta.example/codebase/order/"), "smc.jnlp"),
                new UriSelector(ENVTYPE.TST8, SMCTYPE.ON, new Uri("https://order8.beta.example/codebase/order/"), "smc.jnlp")
                }),
            new BrarivanJNLP ("sellyorder", 
                "wek", 
                "string/wek_module", 
                    "Images/wareneingang_icon.png", 
                    "Images/sellyorder_logo", false, new UriSelector[] {
                new UriSelector(ENVTYPE.PROD, SMCTYPE.OFF, new Uri("https://srv4.alpha.example/codebase/wek/"), "wek.jnlp"),
                new UriSelector(ENVTYPE.PROD, SMCTYPE.PILOT, new Uri("https://srv9.alpha.example/codebase/wek/"), "smc.jnlp"),
                new UriSelector(ENVTYPE.PROD, SMCTYPE.ON, new Uri("https://srv4.alpha.example/codebase/wek/"), "smc.jnlp"),
                new UriSelector(ENVTYPE.TST8, SMCTYPE.OFF, new Uri("https://order8.beta.example/codebase/wek/"), "wek.jnlp"),
                new UriSelector(ENVTYPE.TST8, SMCTYPE.PILOT, new Uri("https://order8.beta.example/codebase/wek/"), "smc.jnlp"),
                new UriSelector(ENVTYPE.TST8, SMCTYPE.ON, new Uri("https://order8.beta.example/codebase/wek/"), "smc.jnlp")
                }),
            new BrarivanJNLP("sellyorder", 
                "report", 
                "string/report_module", 
                    "Images/sellyreport_icon.png", 
                    "Images/sellyreport_logo", false, new UriSelector[] {
                new UriSelector(ENVTYPE.PROD, SMCTYPE.OFF, new Uri("https://srv8.gamma.example/codebase/report/"), "report.jnlp"),
                new UriSelector(ENVTYPE.PROD, SMCTYPE.PILOT, new Uri("https://srv9.alpha.example/codebase/report/"), "smc.jnlp"),
                new UriSelector(ENVTYPE.PROD, SMCTYPE.ON, new Uri("https://srv4.alpha.example/codebase/report/"), "smc.jnlp"),
                new UriSelector(ENVTYPE.TST8, SMCTYPE.OFF, new Uri("https://report8.beta.example/codebase/report/"), "report.jnlp"),
                new UriSelector(ENVTYPE.TST8, SMCTYPE.PILOT, new Uri("https://order8.beta.example/codebase/report/"), "smc.jnlp"),
                new UriSelector(ENVTYPE.TST8, SMCTYPE.ON, new Uri("https://order8.beta.example/codebase/report/"), "smc.jnlp")
                }),
            new BrarivanJNLP("sellyconnect", 
					"ordermonitor", 
					"string/sellyorder_module", 
					"Images/sellyorder_icon.png", 
					"Images/sellyorder_logo", false,
                new UriSelector[] {
                        new UriSelector(ENVTYPE.PROD, SMCTYPE.OFF, new Uri("https://srv3.delta.example/codebase/sclif/"), "sclif.jnlp"),
                        new UriSelector(ENVTYPE.TST8, SMCTYPE.OFF, new Uri("https://connect8.beta.example/codebase/sclif/"), "sclif.jnlp")
					}),
			new BrarivanJNLP("sellyconnect",
				"connect8", 
				"string/sellyorder_module", 
				"Images/sellyorder_icon.png", 
				"Images/sellyorder_logo", false, new UriSelector[] {
                new UriSelector(ENVTYPE.PROD, SMCTYPE.OFF, new Uri("https://srv4.alpha.example/codebase/connect8/"), "smcconnect8.jnlp"),
                new UriSelector(ENVTYPE.PROD, SMCTYPE.PILOT, new Uri("https://srv9.alpha.example/codebase/connect8/"), "smcconnect8.jnlp"),
                new UriSelector(ENVTYPE.PROD, SMCTYPE.ON, new Uri("https://srv4.alpha.example/codebase/connect8/"), "smcconnect8.jnlp"),
                new UriSelector(ENVTYPE.TST8, SMCTYPE.OFF, new Uri("https://order8.beta.example/codebase/connect8/"), "smcconnect8.jnlp"),
                new UriSelector(ENVTYPE.TST8, SMCTYPE.PILOT, new Uri("https://order8.beta.example/codebase/connect8/"), "smcconnect8.jnlp"),
                new UriSelector(ENVTYPE.TST8, SMCTYPE.ON, new Uri("https://order8.beta.example/codebase/connect8/"), "smcconnect8.jnlp")
                }),
			new BrarivanJNLP("sellyconnect", 
				"download8", 
				"string/sellyorder_module", 
				"Images/sellyorder_icon.png", 
					"Images/sellyorder_logo", false, new UriSelector[] {
                new UriSelector(ENVTYPE.PROD, SMCTYPE.OFF, new Uri("https://srv4.alpha.example/codebase/download8/"), "smcconnect8.jnlp"),
                new UriSelector(ENVTYPE.PROD, SMCTYPE.PILOT, new Uri("https://srv9.alpha.example/codebase/download8/"), "smcconnect8.jnlp"),
                new UriSelector(ENVTYPE.PROD, SMCTYPE.ON, new Uri("https://srv4.alpha.example/codebase/download8/"), "smcconnect8.jnlp"),
                new UriSelector(ENVTYPE.TST8, SMCTYPE.OFF, new Uri("https://order8.beta.example/codebase/download8/"), "smcconnect8.jnlp"),
                new UriSelector(ENVTYPE.TST8, SMCTYPE.PILOT, new Uri("https://order8.beta.example/codebase/download8/"), "smcconnect8.jnlp"),
                new UriSelector(ENVTYPE.TST8, SMCTYPE.ON, new Uri("https://order8.beta.example/codebase/download8/"), "smcconnect8.jnlp")
                }),
            new BrarivanJNLP("sellyconnect", 
                "upload8", 
                "string/sellyorder_module", 
				"Images/sellyorder_icon.png", 
				"Images/sellyorder_logo", false, new UriSelector[] {
                new UriSelector(ENVTYPE.PROD, SMCTYPE.OFF, new Uri("https://srv4.alpha.example/codebase/upload8/"), "smcconnect8.jnlp"),
                new UriSelector(ENVTYPE.PROD, SMCTYPE.PILOT, new Uri("https://srv9.alpha.example/codebase/upload8/"), "smcconnect8.jnlp"),
                new UriSelector(ENVTYPE.PROD, SMCTYPE.ON, new Uri("https://srv4.alpha.example/codebase/upload8/"), "smcconnect8.jnlp"),
                new UriSelector(ENVTYPE.TST8, SMCTYPE.OFF, new Uri("https://order8.beta.example/codebase/upload8/"), "smcconnect8.jnlp"),
                new UriSelector(ENVTYPE.TST8, SMCTYPE.PILOT, new Uri("https://order8.beta.example/codebase/upload8/"), "smcconnect8.jnlp"),
                new UriSelector(ENVTYPE.TST8, SMCTYPE.ON, new Uri("https://order8.beta.example/codebase/upload8/"), "smcconnect8.jnlp")
            }),
			new BrarivanJNLP("sellymenue", "sellymenue",
					"string/sellymenue_module",
					"Images/sellymenue_Speiseplaner_icon.png",
					"Images/sellymenue_logo", true, new UriSelector[] {
                    new UriSelector(ENVTYPE.PROD, SMCTYPE.OFF, new Uri("https://srv4.epsilon.example/codebase/menue/"), "menue.jnlp"),
                    new UriSelector(ENVTYPE.TST8, SMCTYPE.OFF, new Uri("https://menue8.beta.example/codebase/menue/"), "menue.jnlp")
					}),
			new BrarivanJNLP("sellymenue",
					"sellyrecipe",
					"string/sellyrecipe_module",
				    "Images/sellymenue_Rezeptverwaltung_icon.png",
					"Images/sellymenue_logo",
					false, new UriSelector[] {
                    new UriSelector(ENVTYPE.PROD, SMCTYPE.OFF, new Uri("https://srv4.epsilon.example/codebase/recipe/"), "recipe.jnlp"),
                    new UriSelector(ENVTYPE.TST8, SMCTYPE.OFF, new Uri("https://menue8.beta.example/codebase/recipe/"), "recipe.jnlp")
					}),
			new BrarivanJNLP("sellyexpress",
					"catalog",
					"string/express_module",
					"Images/express_icon",
					"Images/sellyexpress_logo",
					true, new UriSelector[] {
                    new UriSelector(ENVTYPE.PROD, SMCTYPE.OFF, new Uri("https://srv3.zeta.example/codebase/express/"), "express.jnlp"),
                    new UriSelector(ENVTYPE.TST8, SMCTYPE.OFF, new Uri("https://express8.beta.example/codebase/express/"), "express.jnlp")
					}),
            new BrarivanJNLP("prins",
                    "info",
                    null,
                    null,
                    null, 
                    true,
                    new UriSelector[] {
                    new UriSelector(ENVTYPE.PROD, SMCTYPE.OFF, new Uri("https://srv1.eta.example/codebase/prinsinfo/"), "prins2004app.jnlp"),
                    new UriSelector(ENVTYPE.TST8, SMCTYPE.OFF, new Uri("https://prins8.beta.example/codebase/prinsinfo/"), "prins2004app.jnlp")
                    }),
            new BrarivanJNLP("prins",
                    "edit",
                    null,
                    null,
                    null, 
                    false,
                    new UriSelector[] {
                    new UriSelector(ENVTYPE.PROD, SMCTYPE.OFF, new Uri("https://srv1.eta.example/codebase/prinsedit/"), "prinseditapp.jnlp"),
                    new UriSelector(ENVTYPE.TST8, SMCTYPE.OFF, new Uri("https://prins8.beta.example/codebase/prinsedit/"), "prinseditapp.jnlp")
                    }),
            new BrarivanJNLP("prins",
                    "preview",
                    null,
                    null,
                    null, 
                    false,
                    new UriSelector[] {
                    new UriSelector(ENVTYPE.PROD, SMCTYPE.OFF, new Uri("https://srv1.eta.example/codebase/prinspreview/"), "prinspreviewapp.jnlp"),
                    new UriSelector(ENVTYPE.TST8, SMCTYPE.OFF, new Uri("https://prins8.beta.example/codebase/prinspreview/"), "prinspreviewapp.jnlp")
                }),
            new WelmeZoProxySettings(),
            new WelmeZoBrowseOnDesktop(),
            new BrarivanJNLP("adam", 
                    "adam", 
                    "Allgemeines Datenmanagement", 
                    null,
                    null, 
                    false,
                    new UriSelector[] {
                    new UriSelector(ENVTYPE.PROD, SMCTYPE.OFF, new Uri("https://adam.theta.example/codebase/adam/"), "adamapp.jnlp"),
                    new UriSelector(ENVTYPE.TST8, SMCTYPE.OFF, new Uri("http://adam.iota.example/codebase/adam/"), "adamapp.jnlp")
                    }),
            new BrarivanJNLP("kgo", 
                    "kgo", 
                    "KG-O", 
                    null,
                    null, 
                    false,
                    new UriSelector[] {
                    new UriSelector(ENVTYPE.PROD, SMCTYPE.OFF, new Uri("https://kgo.theta.example/codebase/kgo/"), "kgoapp.jnlp"),
                    new UriSelector(ENVTYPE.TST8, SMCTYPE.OFF, new Uri("https://kgo.iota.example/codebase/kgo/"), "kgoapp.jnlp")
                    }),
            new BrarivanJNLP("kgo-edu", 
                    "kgo-edu", 
                    "KG-O Schulung", 
                    null,
                    null, 
                    false,
                    new UriSelector[] {
                    new UriSelector(ENVTYPE.PROD, SMCTYPE.OFF, new Uri("https://kgo-edu.theta.example/codebase/kgo/"), "kgoapp.jnlp")
                }),
            new BrarivanJNLP("bauz", 
                    "bauz", 
                    "GebäudeDB", 
                    null,
                    null, 
                    false,
                    new UriSelector[] {
                    new UriSelector(ENVTYPE.PROD, SMCTYPE.OFF, new Uri("https://bauz.theta.example/codebase/bauz/"), "bauzapp.jnlp"),
                    new UriSelector(ENVTYPE.TST8, SMCTYPE.OFF, new Uri("https://bauz.iota.example/codebase/bauz/"), "bauzapp.jnlp")
                    }),
            new BrarivanJNLP("gdur", 
                    "gdur", 
                    "Glockendaten- und Turmuhrenverwaltung", 
                    null,
                    null, 
                    false,
                    new UriSelector[] {
                    new UriSelector(ENVTYPE.PROD, SMCTYPE.OFF, new Uri("https://gdur.theta.example/codebase/gdur/"), "gdurapp.jnlp"),
                    new UriSelector(ENVTYPE.TST8, SMCTYPE.OFF, new Uri("http://gdur.iota.example/codebase/gdur/"), "gdurapp.jnlp")
                    }),
            new BrarivanJNLP("orkasa", 
                    "orkasa", 
                    "Orgelkartei", 
                    null,
                    null, 
                    false,
                    new UriSelector[] {
                    new UriSelector(ENVTYPE.PROD, SMCTYPE.OFF, new Uri("https://orda.theta.example/codebase/"), "orkasaapp.jnlp"),
                    new UriSelector(ENVTYPE.TST8, SMCTYPE.OFF, new Uri("https://orda.iota.example/codebase/"), "orkasaapp.jnlp")
                    }),
            new BrarivanJNLP("adam", 
                    "pob", 
                    "POB-online", 
                    null, 
                    null, 
                    false,
                    new UriSelector[] {
                    new UriSelector(ENVTYPE.PROD, SMCTYPE.OFF, new Uri("https://pob.theta.example/codebase/"), "pobapp.jnlp"),
                    new UriSelector(ENVTYPE.TST8, SMCTYPE.OFF, new Uri("https://pob.iota.example/codebase/"), "pobapp.jnlp")
                    }
                ),
            new BrarivanJNLP("adam", "eva", 
                    "EVA-online", 
                    null, 
                    null, 
                    false,
                    new UriSelector[] {
                    new UriSelector(ENVTYPE.PROD, SMCTYPE.OFF, new Uri("https://eva.theta.example/codebase/"), "evaapp.jnlp"),
                    new UriSelector(ENVTYPE.TST8, SMCTYPE.OFF, new Uri("https://eva.iota.example/codebase/"), "evaapp.jnlp")
                    }
                )
        });
	}
}
