/*
 * Shows a plain news item as its content key, filled with the item's build parameters.
 */
namespace Ver2
{
    public class NormalNewsContents : NewsContents
    {
        public I18nLabel Contents;

        protected override void InitInternal(News news)
        {
            Contents.text = news.ContentsKey;
            Contents.SetBuildParam(news.ContentsParam);
        }
    }
}
