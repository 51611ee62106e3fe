/*
 * Property row that also shows the description, from the key athlete.property.<Name>.desc.
 */
namespace Ver2
{
    public class MemberPropertyDetailSlot : MemberPropertySlot
    {
        public I18nLabel Desc;

        public override void Init(AthleteProperty property)
        {
            base.Init(property);
            Desc.text = "athlete.property." + property.Name + ".desc";
        }
    }
}
