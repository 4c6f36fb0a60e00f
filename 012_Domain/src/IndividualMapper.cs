/*
 * Maps Individual onto article_individual, with individual_id as the serial key and the other
 * columns bound to labelled string properties.
 */
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Domain
{
	public class IndividualMapper : DbItemMapper<Individual>
	{
		public IndividualMapper() : base("article_individual")
		{
			SerialId("individual_id").BindTo(x => x.Id);
			Value("barcode").BindTo(x => x.BarCode).WithLabelConstant("LANG_BARCODE");
			// Column and property names differ here: note feeds Comment, and no feeds Number.
			Value("note").BindTo(x => x.Comment).WithLabelConstant("LANG_COMMENT");
			Value("no").BindTo(x => x.Number).WithLabelConstant("LANG_NUMBER");
			Value("owner").BindTo(x => x.Owner).WithLabelConstant("LANG_OWNER");
			// alt_id is the only column marked volatile, and IndividualPropertyMapper may swap its
			// label for a custom one.
			Value("alt_id").BindTo(x => x.RegistrationNumber).WithLabelConstant("LANG_ALT_ID").SetVolatile();
			Value("serial_no").BindTo(x => x.SerialNumber).WithLabelConstant("LANG_SERIAL_NO");
		}
	}
}
