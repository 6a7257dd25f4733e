/*
 * Base bean for the article kinds, holding an immutable id, optional PRD and ABO links, and the
 * complaint state a user builds up: a set of attribute ids, a remark and a PRD whose allergens
 * were complained about. Descriptive properties default to null, and subclasses override the
 * self-reference of their own kind. Equality and hashing rest only on the id and the exact runtime
 * type.
 */
using System;
using System.Collections.Generic;
using com.biz.brarivan.cloud.model;
using com.biz.brarivan.j2pcl.math;

namespace com.biz.brarivan.cloud.beans
{
	public abstract class BrarivanArticle : IBrarivanArticle
	{
		protected BrarivanArticle(BigDecimal aiid)
		{
			// A null id becomes ZERO, so id is never null after construction.
			this.id = (aiid == null) ? BigDecimal.ZERO : aiid;
		}

		//	...........	other members

		public readonly BigDecimal id;
		public virtual PRD PRD0 { 
			get {
				return _prd; 
			}
			set {
				_prd = value;
			}
		}
		PRD prdxComplainedAllergens = null;
		public string PrdIdStr { get {
				if (this.PRD0 != null) {
					return PRD0.id.toPlainString ();
				}
				return null;
			}}
		public PRD PrdxComplainedAllergens { get {
				return prdxComplainedAllergens;
			} set {
				prdxComplainedAllergens = value;
			}}

		public bool hasAttributeBeenComplained(int id) {
			if (complainedAttributesList == null) { return false; }
			// Until the first ComplainedAboutAttribute call the list is null, and every id reads
			// as not complained.
			return complainedAttributesList.IndexOf (id) >= 0;
		}
		public void ComplainedAboutAttribute(int id, bool yesno) {
			if (complainedAttributesList == null) { complainedAttributesList = new List<int>(); }
			// Removing before the optional add keeps each id at most once: marking 2 true twice
			// stores a single 2, and marking it false drops it.
			complainedAttributesList.Remove (id);
			if (yesno) {
				complainedAttributesList.Add (id);
			}
		}
		public string ComplainRemark { 
			get {
				return this._complainRemark;
			}
			set {
				// Blank or whitespace input is stored as an empty string, but the getter still
				// returns null before the first set.
				if (string.IsNullOrWhiteSpace (value)) {
					this._complainRemark = "";
				} else {
					this._complainRemark = value;
				}
			}
		}
		private string _complainRemark;
		private IList<int> complainedAttributesList = null;

		//	...........	private members

		private ABO _abo = null;
		public virtual ABO ABO0 { 
			get {
				return this._abo; 
			}
			set {
				this._abo = value;
			}
		}
		public virtual EKP EKP0 { get {
				return null;
			}}
		public virtual BSP BSP0 { get {
				return null;
			}}
		private PRD _prd = null;
		private WST _wst = null;

		/// <summary>
		/// Id of wich products derive.
		/// </summary>
		/// <value>Should accept null values.</value>
		public virtual WST WST0 { 
			get {
				return this._wst; 
			}
		}

		public virtual string Name { get { return null; } }
		public virtual double? PRSE { get { return null; } }
		public virtual string WRGCode { get { return null; } }
		public virtual string PAKE { get { return null; } }
		public virtual string PAKI { get { return null; } }
		public virtual double? PRSE1 { get { return null; } }
		public virtual string PAKE1 { get { return null; } }
		public virtual string PicIdStr { get { return null; } }
		public virtual string LIFName { get { return null; } }
		public virtual string BSTNr { get { return null; } }
		public virtual string Category { get { return null; } }
		public virtual string Group { get { return null; } }
		public virtual string PATCode { get { return null; } }


		//	...........	Object interface

		public override int GetHashCode() {
			int prime = 31;
			int result = 1;
			result = prime * result + ((id == null) ? 0 : id.GetHashCode ());
			return result;
		}

		public override bool Equals(System.Object obj) {
			if (this == obj) return true;
			if (obj == null) return false;
			// The exact runtime type must match, so a PRD and a WST with the same id are unequal.
			if (this.GetType() != obj.GetType()) return false;
			BrarivanArticle other = (BrarivanArticle) obj;
			if (id == null) {
				if (other.id != null) {
					return false;}
			} else {
				if (!id.Equals (other.id)) {
					return false;}
	
			}
			return true;
		}
	}
}
