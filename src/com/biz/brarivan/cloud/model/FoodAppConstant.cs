/*
 * Holds app-wide constants and small conversion helpers for the beans and the complaint message
 * builder: lenient integer parsing, string-to-BigDecimal conversion, version lookup from the main
 * bundle and an MD5 hex digest.
 */
using System;
using System.Security.Cryptography;
using System.Collections.Generic;
using Foundation;

using com.biz.brarivan.cloud.app;
using com.biz.brarivan.cloud.beans;
using com.biz.brarivan.j2pcl.math;

namespace com.biz.brarivan.cloud.model
{
	public sealed class FoodAppConstant
	{
		public const string CODEBASE_ORDER = "https://srv4.shop.example";
		public const string UUID_DEVICE = "foodapp.uuid.device";
		
		public static IList<int?> ALLERGEN_IDS4RES = new List<int?>
		{
				//	wird so im backend geliefert
			1000,
			1001,
			1002,
			1003,
			1004,
			1005,
			1006,
			1007,
			1008,
			1009,
			1010,
			1011,
			1012,
			1013, 
			//
			// neue allergen feld
			1107,
			1108,
			1138,
			1139,
			1140,
			1141,
			1143,
			1144,
			1145,
			1146,
			1147,
			1148,
			1149,
			1150,
			1151
		};
	}

	public sealed class FoodAppUtils
	{
		public static int makeInteger(string avalue, int defvalue) {
			if (avalue == null) { return defvalue; }
			if (avalue.Trim ().Length <= 0) { return defvalue; }
			// Null or blank text gives the default; other text goes to int.Parse, so "12" gives 12
			// and "x" throws.
			return int.Parse (avalue);
		}

		/// <summary>
		/// Generate a BigDecimal out of the presented value.
		/// </summary>
		/// <returns>A BigDecimal as result. Null if value is null.</returns>
		/// <param name="value">Value.</param>
		public static BigDecimal getBigDecimal(object value) {
			if(value == null) { return null; }
			// Only strings are accepted. A boxed number throws rather than being converted, while
			// null passes through as null.
			if (value.GetType () != typeof(System.String)) {
				throw new Exception ("value should be a string.");
			}
			return new BigDecimal ((string)value);
		}

		public static string getAppNameByPID(IFoodApp sellyapp) {
			return ":welmeZo";
		}

		public static string getVersionCode(IFoodApp foodApp) {
			// CFBundleVersion is round-tripped through Version, so it must have two to four
			// numeric parts and is normalised; for example, "1.02" becomes "1.2".
			return new Version(NSBundle.MainBundle.InfoDictionary["CFBundleVersion"].ToString()).ToString();
		}

		public static string getVersionName(IFoodApp foodApp) {
			return FoodAppUtils.getVersionCode (foodApp);
		}

		public static string getSerial(string qualifier) {
			byte[] originalBytes = new System.Text.UTF8Encoding().GetBytes(qualifier);
			// MD5 over the UTF-8 bytes, returned as 32 lowercase hex characters without dashes.
			return System.BitConverter.ToString(((System.Security.Cryptography.HashAlgorithm)System.Security.Cryptography.CryptoConfig.CreateFromName("MD5")).ComputeHash(originalBytes)).Replace("-", String.Empty).ToLower();
		}
	}
}
