using System;

using com.biz.brarivan.j2pcl.math;
using com.biz.brarivan.cloud.model;
using System.Collections.Generic;

namespace com.biz.brarivan.cloud.beans
{
	/// <summary>
	/// A bean which resembles the PRD - product definition.
	/// </summary>
	public class PRD : BrarivanArticle
	{
		/// <summary>
		/// Allergen, an instance describing alle allergens.
		/// </summary>
		public class Allergen : PRD.DefaultValuePairAttribute
		{

		//...........	custom members

			public readonly int id;
			public string shortName {get; private set;}
			public string name {get; private set;}
			public int flag {get; private set;}
			public readonly string info;
			public readonly string text;
			public readonly bool isalba;

			/// <summary>
			/// Ids that are blank or missing become 0. A blank or missing flag becomes -1, which
			/// counts as unchecked.
			/// </summary>
			public Allergen (string id, string shortName, string name, string flag, string info, string text, bool isalba) 
			{

				this.id = FoodAppUtils.makeInteger(id, 0);
				this.shortName = shortName;
				this.name = name;
				this.flag = FoodAppUtils.makeInteger(flag, ALLERGEN_UNCHECKED_FLAG);
				this.info = info;
				this.text = text;
				this.isalba = isalba;
			}

			override public string Label {
				get {
					return name;
				}
			}
			override public string Value {
				get {
					return text;
				}
			}

			/// <summary>
			/// The hash depends only on id, in line with Equals.
			/// </summary>
			override public int GetHashCode() {
				int prime = 31;
				int result = 1;
				result = prime * result + id;
				return result;
			}

			override public bool Equals(System.Object obj) {
				if (this == obj) {return true;}
				if (obj == null) {return false;}
				if (this.GetType () != obj.GetType ()) {return false;}
				Allergen other = (Allergen) obj;
				if (id != other.id) {return false;}
				return true;
			}

			/// <summary>
			/// Flag 0 means checked. Setting false stores -1, and any other non-zero flag also
			/// reads as unchecked.
			/// </summary>
			public bool Checked {
				get {
					return flag == 0;
				}
				set {
					flag = value ? 0 : ALLERGEN_UNCHECKED_FLAG;
				}
			}
			/// <summary>
			/// Until this is first set, it follows Checked. After that it is separate from flag.
			/// </summary>
			public bool ObservedChecked {

				get {
					if (_ObservedCheck == null) {
						return this.Checked;
					}
					return _ObservedCheck == 0;
				}
				set {
					_ObservedCheck = value ? 0 : ALLERGEN_UNCHECKED_FLAG;
				}
			}
			const int ALLERGEN_UNCHECKED_FLAG = -1; 
			int? _ObservedCheck = null;

		}

		
		//	...........	custome members

		public PRD(string id) : base(FoodAppUtils.getBigDecimal(id))
		{
			;
		}


		//	...........	subclasses

		/// <summary>
		/// Product attribute. Attributes can display something or bear some value. As their value type
		/// is set as Strings, they won't bear numerical values, but string rupresentation. This class is
		/// a starter ... one may implement any particular derivatat of this class.
		/// </summary>
		public interface PRDAttribute {
			string Label {get;}
			string Value {get;}
			bool hasLabel();
		}
			
		/// <summary>
		/// A PRD attribute which represents "normal" value pairs out of a db table only of very little
		/// different structure. The latter is represented by the "hasLabel" function. 
		/// It returns true.
		/// </summary>
		public abstract class DefaultValuePairAttribute : PRDAttribute {
			public bool hasLabel() { return true; }
			public abstract string Value { get; }
			public abstract string Label { get;}
		}

		//	...........	members

		IList<PRD.PRDAttribute> _allergens;
		public IList<PRD.PRDAttribute> Allergens { 
			get {
				return this._allergens; 
			}
			set {
				//	Warning. Do hold the reference only ... the collecion is not copied.
				this._allergens = value;
			}
		}

		//	...........	interface "IBrarivanArticle"

		public override PRD PRD0 { 
			get { 
				return this; 
			} 
			set {
				;
			}
		}
	}
}
