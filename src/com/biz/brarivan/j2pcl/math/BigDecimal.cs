/*
 * Wraps a System.Decimal behind a BigDecimal API, with constructors and valueOf factories from
 * text and numeric types, and conversions back to int, long, double and decimal. Text is parsed
 * with en-US rules fixed in the static constructor, and ToString and toPlainString both print the
 * invariant-culture decimal.
 */
using System;
using System.Globalization;

namespace com.biz.brarivan.j2pcl.math
{
	public partial class BigDecimal
	{
		/// <summary>
		/// These use the int constructor, which needs neither provider nor style; those two are
		/// assigned in the static constructor, which runs after the field initialisers.
		/// </summary>
		public static readonly BigDecimal ZERO = BigDecimal.valueOf (0);
		public static readonly BigDecimal ONE = BigDecimal.valueOf (1);
		public const int ROUND_HALF_UP = 0;

		readonly decimal _val;

		private readonly static CultureInfo provider;
		private readonly static NumberStyles style;

		/// <summary>
		/// Accepts leading whitespace, a sign, a decimal point and comma thousands separators, so "
		/// -1,234.50" gives -1234.50; trailing whitespace or an exponent throws.
		/// </summary>
		public BigDecimal (string str) : this(Decimal.Parse(str, BigDecimal.style, BigDecimal.provider)) {}
		public BigDecimal (decimal d) { _val = d; }
		public BigDecimal (double d) { _val = Convert.ToDecimal (d); }
		public BigDecimal (float f) { _val = Convert.ToDecimal (f); }
		public BigDecimal (int i) { _val = Convert.ToDecimal (i); }
		public BigDecimal (long l) { _val = Convert.ToDecimal (l); }
		public static BigDecimal valueOf (int i) { return new BigDecimal (i); }
		public static BigDecimal valueOf (double d) { return new BigDecimal (d); }
		public static BigDecimal valueOf (float f) { return new BigDecimal (f); }
		public virtual int intValue() { return Decimal.ToInt32(this._val); }
		/// <summary>
		/// Values outside the long range give 0 instead of throwing; within range the fraction is
		/// truncated, so 2.9 gives 2.
		/// </summary>
		public virtual long longValue() { if (_val > Convert.ToDecimal(Int64.MaxValue) || _val < Convert.ToDecimal(Int64.MinValue)) { return 0; } return Decimal.ToInt64 (_val); }

		public virtual BigDecimal setScale(int decimals, int round) { return new BigDecimal (Math.Round (_val, decimals, MidpointRounding.ToEven)); }
		public virtual double doubleValue() { return Decimal.ToDouble(this._val); }
		public static BigDecimal valueOf (long l) { return new BigDecimal (l); }

		public static explicit operator int (BigDecimal aval) { return aval.intValue (); }
		public static explicit operator long (BigDecimal aval) { return aval.longValue (); }
		public static explicit operator double (BigDecimal aval) { return aval.doubleValue (); }
		public override string ToString() { return this.toPlainString(); }

		public virtual decimal decimalValue() { return this._val; }

		/// <summary>
		/// The value as plain decimal text in the invariant culture, never with an exponent.
		/// </summary>
		public virtual string toPlainString() { return this._val.ToString(CultureInfo.InvariantCulture); }

		static BigDecimal() 	{
			provider = new System.Globalization.CultureInfo("en-US");
			style = System.Globalization.NumberStyles.AllowLeadingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands;
		}
	}
}
