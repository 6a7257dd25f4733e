namespace com.biz.brarivan.cloud.jnlp
{
    public abstract class WelmeZoSettings : BrarivanJNLP
	{
        /// <summary>
        /// Subclasses supply only the mode, such as "proxy".
        /// </summary>
        protected WelmeZoSettings(string mode)
			: base("settings", mode)
		{

		}

        protected WelmeZoSettings(WelmeZoSettings ajnlp, ENVTYPE currentenv, SMCTYPE currentsmc)
			: base(ajnlp, currentenv, currentsmc)
		{
		}
	}

    public class WelmeZoProxySettings : WelmeZoSettings
	{
        public WelmeZoProxySettings()
            : base("proxy")
		{
            
		}

        protected WelmeZoProxySettings(WelmeZoProxySettings ajnlp, ENVTYPE currentenv, SMCTYPE currentsmc)
			: base(ajnlp, currentenv, currentsmc)
		{
			
		}

        /// <summary>
        /// Returns a new WelmeZoProxySettings built from this one, so the copy keeps its concrete
        /// type for the chosen environment and server.
        /// </summary>
        public override BrarivanJNLP getCopy(ENVTYPE currentenv, SMCTYPE currentsmc, bool avoidSSL)
		{
			return new WelmeZoProxySettings (this, currentenv, currentsmc);
		}
	}

    public abstract class WelmeZoPlugin : BrarivanJNLP
	{
        /// <summary>
        /// Subclasses supply only the mode, such as "browse".
        /// </summary>
        protected WelmeZoPlugin(string mode)
            : base("plugin", mode)
		{
			
		}

        protected WelmeZoPlugin(WelmeZoPlugin ajnlp, ENVTYPE currentenv, SMCTYPE currentsmc)
			: base(ajnlp, currentenv, currentsmc)
		{
			
		}
	}

    //
    // browse
    //
    public class WelmeZoBrowseOnDesktop : WelmeZoPlugin
	{
        public WelmeZoBrowseOnDesktop()
            : base("browse")
		{
		}

        protected WelmeZoBrowseOnDesktop(WelmeZoBrowseOnDesktop ajnlp, ENVTYPE currentenv, SMCTYPE currentsmc)
			: base(ajnlp, currentenv, currentsmc)
		{
			
		}

        /// <summary>
        /// Returns a new WelmeZoBrowseOnDesktop built from this one, so the copy keeps its
        /// concrete type.
        /// </summary>
        public override BrarivanJNLP getCopy(ENVTYPE currentenv, SMCTYPE currentsmc, bool avoidSSL)
		{
			return new WelmeZoBrowseOnDesktop (this, currentenv, currentsmc);
		}
	}
}
