using System;

namespace com.biz.brarivan.cloud.jnlp
{
	/// <summary>
	/// Uri selector.
	/// </summary>
	public sealed class UriSelector
	{
		public ENVTYPE env { get; private set; }
		public SMCTYPE smc { get; private set; }
		Uri uri {get; set;}
		public string jnlpfile { get; private set; }

		public UriSelector (ENVTYPE env, SMCTYPE smc, Uri uri, string jnlpfile)
		{
			this.env = env;
			this.smc = smc;
			this.uri = uri;
			this.jnlpfile = jnlpfile;
		}
		/// <summary>
		/// Whether the port is the default is checked before the scheme changes. Setting the port
		/// to -1 then makes the builder use the new scheme's default, so http on port 80 becomes
		/// https on port 443. A non-default port such as 8080 is kept.
		/// </summary>
		private static Uri getSchemedUri(Uri auri, string scheme)
		{
			//	First check wether the port indicates a "default" port or not 
			//	because if it is not!!!!!!!! the port will not be dropped.
			//	And this is a know bug of the UriBuilder not tested on .NET
			//	either.
			//	https://bugzilla.xamarin.com/show_bug.cgi?id=18622

			UriBuilder ub = new UriBuilder (auri);
			bool isPortDefault = ub.Uri.IsDefaultPort;
			ub.Scheme = scheme;
			ub.Port =  isPortDefault ? -1 : ub.Port;
			return ub.Uri;
		}

		/// <summary>
		/// Gets the <see cref="System.Uri"/> based on SSL state.
		/// </summary>
		public Uri getUri(bool isssl) {
				return getSchemedUri (this.uri, isssl ? Uri.UriSchemeHttps : Uri.UriSchemeHttp);
		}
	}
}
