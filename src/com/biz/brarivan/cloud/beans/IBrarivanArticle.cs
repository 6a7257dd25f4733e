/*
 * Declares an article record made of many read-only values, several typed PRD, WST, EKP, BSP or
 * ABO, plus complaint state. The complaint state is a complained flag per attribute id, a remark
 * and a PRD of complained allergens. Only PRD0, ABO0, ComplainRemark and PrdxComplainedAllergens
 * are settable.
 */
namespace com.biz.brarivan.cloud.beans
{
    public interface IBrarivanArticle
    {
        PRD PrdxComplainedAllergens { get; set; }
        bool hasAttributeBeenComplained(int id);
        void ComplainedAboutAttribute(int id, bool yesno);
        string ComplainRemark { get; set; }
        string Name { get; }
        string PrdIdStr { get;}
        PRD PRD0 { get; set; }
        WST WST0 { get; }
        EKP EKP0 { get; }
        BSP BSP0 { get; }
        ABO ABO0 { get; set; }
        double? PRSE { get; }
        string WRGCode { get; }
        string PAKE { get; }
        string PAKI { get; }
        double? PRSE1 { get; }
        string PAKE1 { get; }
        string PicIdStr { get; }
        string LIFName { get; }
        string BSTNr { get; }
        string Category { get; }
        string Group { get; }
        string PATCode { get; }
    }
}
