/*
 * Builds the ISO-8859-1 XML message that reports a user's complaint about one article. The public
 * entry point wraps the builder so that any exception goes to the app's handler and null is
 * returned instead. The document pairs a terminal header, filled from app preferences, bundle
 * version and BrarivanDevice, with a message holding the creator, a millisecond timestamp and the
 * article element. That element takes its name and id from the article's concrete type, then adds
 * optional descriptive children, then a complains block built from the remark, the complained
 * attribute ids 1 to 4 and the checked allergens of the article's complained-allergens PRD.
 */
using System;
using System.Collections.Generic;
using com.biz.brarivan.cloud.app;
using com.biz.brarivan.cloud.beans;
using System.Xml.Linq;
using System.IO;
using com.biz.brarivan.cloud.model;

namespace com.biz.brarivan.cloud.transactions
{
	public class PRDXComplainXMLDocument
	{
		private readonly IFoodApp sellyapp;

		public PRDXComplainXMLDocument (IFoodApp sellyapp)
		{
			this.sellyapp = sellyapp;
		}

		public string createXMLMessage(IBrarivanArticle abean) {
			try {
				return createXMLMessage0 (abean);
			} catch (Exception e) {
				// Every failure ends here, including version parsing and allergen casts deep in
				// the builders, so callers must treat a null return as failure.
				sellyapp.handleException (e);
			}
			return null;
		}

		//	...........	private members

		private string createXMLMessage0(IBrarivanArticle abean) {

			// An unset device id preference yields null content, which XElement writes as an empty
			// serial element.
			XElement root = new XElement("terminal",
				new XElement("code", "sellyping"),
					new XElement("serial", sellyapp.PresentationModel.getPrefString(FoodAppConstant.UUID_DEVICE, null)),
					new XElement("appname", FoodAppUtils.getAppNameByPID(sellyapp)),
					new XElement("versioncode", FoodAppUtils.getVersionCode(sellyapp)),
					new XElement("versionname", FoodAppUtils.getVersionName(sellyapp)),
					new XElement("platform", BrarivanDevice.OS.ToString()),
					new XElement("idiom", BrarivanDevice.Idiom.ToString())
				);

			XElement child = new XElement("creator");
			child.SetAttributeValue ("usr", sellyapp.UserCredentials.usr);
			XElement msgLabel = new XElement ("message");
			// Milliseconds since the Unix epoch in UTC.
			msgLabel.SetAttributeValue ("timestamp", DateTimeHelperClass.CurrentUnixTimeMillis ());
			msgLabel.Add (child);

			// createTestProtocol returns zero or one element, so sellyarticle may end up empty.
			XElement data = new XElement ("prd_datasheet_complain",
				new XElement("sellyarticles", 
					new XElement("sellyarticle", createTestProtocol(abean))));
			msgLabel.Add (data);

			XDocument document = new XDocument(
				new XDeclaration("1.0", "ISO-8859-1", "yes"),
				new XElement("foodcloud", 
					root,
					new XElement("messages", msgLabel))
			);

			//	Condition: Must be ISO-8859-1
			StringWriter sw = new ISO_8859_1_StringWriter();
			// XDocument takes the encoding written in the declaration from the writer, so the
			// StringWriter subclass is needed; a plain StringWriter would report UTF-16.
			document.Save (sw);

			// return the document as a string
		 	return sw.GetStringBuilder().ToString();

		}

		private XElement createArticleRoot(IBrarivanArticle abean) {
			if (abean == null) {
				return null;
			}
			// The five article classes each derive directly from BrarivanArticle, so at most one
			// branch matches. Any other IBrarivanArticle yields null and no article element.
			if (abean is EKP) {
				var arootnode = new XElement ("ekp");
				arootnode.SetAttributeValue ("id", ((EKP)abean).id.toPlainString());
				return arootnode;
			} else 
			if (abean is BSP) {
				var arootnode = new XElement ("bsp");
				arootnode.SetAttributeValue ("id", ((BSP)abean).id.toPlainString());
				return arootnode;
			} else 
			if (abean is ABO) {
				var arootnode = new XElement ("abo");
				arootnode.SetAttributeValue ("id", ((ABO)abean).id.toPlainString());
				return arootnode;
			} else 
			if (abean is WST) {
				var arootnode = new XElement ("wst");
				arootnode.SetAttributeValue ("id", ((WST)abean).id.toPlainString());
				return arootnode;
			} else 
			if (abean is PRD) {
				var arootnode = new XElement ("prd");
				// PRD uses PrdIdStr, which for a PRD is its own id because PRD0 returns itself.
				arootnode.SetAttributeValue ("id", ((PRD)abean).PrdIdStr);
				return arootnode;
			} else return null;
		}

		private IList<XElement> createTestProtocol(IBrarivanArticle abean) {
			IList<XElement> list = new List<XElement> ();

			if (abean == null) {
				return list;
			}

			var arootnode = createArticleRoot (abean);
			if (arootnode == null) {
				return list;
			}

			// Optional children are added only when non-blank, and always in this fixed order.
			if (!String.IsNullOrWhiteSpace (abean.Name)) {
				arootnode.Add (new XElement ("name", abean.Name));
			}
			if (!String.IsNullOrWhiteSpace (abean.BSTNr)) {
				arootnode.Add (new XElement ("bstnr", abean.BSTNr));
			}
			if (!String.IsNullOrWhiteSpace (abean.Group)) {
				arootnode.Add (new XElement ("group", abean.Group));
			}
			if (!String.IsNullOrWhiteSpace (abean.Category)) {
				arootnode.Add (new XElement ("category", abean.Category));
			}
			if (!String.IsNullOrWhiteSpace (abean.LIFName)) {
				arootnode.Add (new XElement ("merchant", abean.LIFName));
			}
			if (!String.IsNullOrWhiteSpace (abean.PAKE)) {
				arootnode.Add (new XElement ("pake", abean.PAKE));
			}
			if (!String.IsNullOrWhiteSpace (abean.PAKI)) {
				arootnode.Add (new XElement ("paki", abean.PAKI));
			}
			if (!String.IsNullOrWhiteSpace (abean.PAKE1)) {
				arootnode.Add (new XElement ("pake1", abean.PAKE1));
			}
			// WST0 is a linked bean, so wstid carries that bean's id.
			if (abean.WST0 != null) {
				arootnode.Add (new XElement ("wstid", abean.WST0.id.toPlainString()));
			}
			if (!String.IsNullOrWhiteSpace (abean.PrdIdStr)) {
				arootnode.Add (new XElement ("prdid", abean.PrdIdStr));
			}

			var complainChild = new XElement ("complains");
			// The complains block is attached only if the helper put at least one child into it.
			if (createTestProtocolComplaines (complainChild, abean)) {
				arootnode.Add (complainChild);
			}

			list.Add (arootnode);
			return list;
		}
			
		private bool createTestProtocolComplaines(XElement complainChild, IBrarivanArticle abean) {
			if (abean == null) {
				return false;
			}
			bool isMessageCreated = false;
			IList<XElement> complainedAttributes = createTestProtocolComplainedAttributes (abean);
			IList<XElement> complainedAllergens = createTestProtocolComplainedAllergens (abean);

			// Remark, attributes and allergens appear in this order, and the remark is trimmed.
			if (!String.IsNullOrWhiteSpace (abean.ComplainRemark)) {
				complainChild.Add (new XElement ("remark", abean.ComplainRemark.Trim()));
				isMessageCreated = true;
			}
			if (complainedAttributes.Count > 0) {
				complainChild.Add (new XElement ("attributes", complainedAttributes));
				isMessageCreated = true;
			}
			if (complainedAllergens.Count > 0) {
				complainChild.Add (new XElement ("allergens", complainedAllergens));
				isMessageCreated = true;
			}
			return isMessageCreated;
		}

		private IList<XElement> createTestProtocolComplainedAttributes(IBrarivanArticle abean) {
			IList<XElement> list = new List<XElement> ();
			// Only attribute ids 1 to 4 are reported, and any other ids stored on the article are
			// ignored. Each reported id carries complained="true" and a localised name from its
			// resource key.
			for (int ix = 1; ix <= 4; ix++) {
				if (abean.hasAttributeBeenComplained(ix)) {
					var child = new XElement ("attribute");
					child.SetAttributeValue ("id", ix.ToString());
					child.SetAttributeValue ("complained", true);
					switch (ix) {
					case 1:
						child.SetAttributeValue ("name", sellyapp.Resources.getString ("action_menu_plb_ins_complain_nutrients_chkbox"));
						break;
					case 2:
						child.SetAttributeValue ("name", sellyapp.Resources.getString ("action_menu_plb_ins_complain_allergens_chkbox"));
						break;
					case 3:
						child.SetAttributeValue ("name", sellyapp.Resources.getString ("action_menu_plb_ins_complain_additives_chkbox"));
						break;
					case 4:
						child.SetAttributeValue ("name", sellyapp.Resources.getString ("action_menu_plb_ins_complain_allergenscode_chkbox"));
						break;
					default:
						break;
					}
					list.Add (child);
				}
			}
			return list;
		}

		private IList<XElement> createTestProtocolComplainedAllergens(IBrarivanArticle abean) {
			// Allergens are taken from the separate PRD in PrdxComplainedAllergens, not from the
			// article itself.
			if (abean.PrdxComplainedAllergens == null) {
				return new List<XElement> ();
			}
			return createTestProtocolAllergens (abean.PrdxComplainedAllergens);
		}

		private IList<XElement> createTestProtocolAllergens(PRD aprd) {
			if (aprd == null) {
				return new List<XElement> ();
			}
			if (aprd.Allergens == null) {
				return new List<XElement> ();
			}
			return createTestProtocolAllergens (aprd.Allergens);
		}

		private IList<XElement> createTestProtocolAllergens(IList<PRD.PRDAttribute> allergens) {
			IList<XElement> list = new List<XElement> ();

			if (allergens == null) { return list; }

			foreach (PRD.PRDAttribute prdattribute in allergens) {
				if (prdattribute != null) {
					// Every non-null entry must be a PRD.Allergen or the cast throws. Only entries
					// whose flag is 0 (Checked) are reported, with their id and short name.
					if (((PRD.Allergen)prdattribute).Checked) {
						XElement child = new XElement ("allergen");
						child.SetAttributeValue ("id", ((PRD.Allergen)prdattribute).id);
						child.SetAttributeValue ("name", ((PRD.Allergen)prdattribute).shortName);
						list.Add(child);
					}
				}
			}

			return list;
		}

		private sealed class ISO_8859_1_StringWriter : System.IO.StringWriter {
			public override System.Text.Encoding Encoding
			{
				get {
					// Declares ISO-8859-1 so the saved document's XML declaration matches.
					return System.Text.Encoding.GetEncoding("ISO-8859-1");
				}
			}
		}
	}
}
