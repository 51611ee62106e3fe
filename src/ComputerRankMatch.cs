/*
 * Draws one match card with two team bars coloured by team. Before play it shows name tags; once
 * the match is playing it shows scores instead. For a playing match it greys the losing score and
 * paints the Right bar in the leader's colour, trimmed to the leader's half of the card. IsLast
 * cards trim it horizontally and show a winner tag, while other cards trim it vertically.
 */
using UnityEngine;
using UnityEngine.UI;

public class ComputerRankMatch : MonoBehaviour
{
    public Image Up;
    public Image Down;
    public Image TagUp;
    public Image TagDown;
    public ImageNumberFont PointUp;
    public ImageNumberFont PointDown;
    public Image Right;
    public Image WinTag;

    public Sprite MyTag;
    public Sprite NormalTag;

    public bool IsLast;

    public void Init(MatchSchedule match)
    {
        Fill(Up, match.BlueTeam);
        Fill(Down, match.RedTeam);

        int width  = (int) GetComponent<RectTransform>().rect.width;
        int height = (int) GetComponent<RectTransform>().rect.height;

        if (match.IsPlaying)
        {
            TagUp.gameObject.SetActive(false);
            TagDown.gameObject.SetActive(false);
            PointUp.gameObject.SetActive(true);
            PointDown.gameObject.SetActive(true);
            Right.gameObject.SetActive(true);

            PointUp.SetText(match.BlueScore.ToString());
            PointDown.SetText(match.RedScore.ToString());

            Color32 white = new Color32(255, 255, 255, 255);
            Color32 grey  = new Color32(114, 114, 114, 255);

            // Integer division already floors, so this rounds half up: width 101 gives 51, leaving
            // width - halfWidth = 50 as the trim; width 100 gives 50 and 50.
            int halfWidth  = Mathf.FloorToInt((width + 1) / 2);
            int halfHeight = Mathf.FloorToInt((height + 1) / 2);
            RectTransform rect = Right.GetComponent<RectTransform>();

            // 라운드 승자를 표시한다.
            if (IsLast)
                FillTag(WinTag, match.Winner);

            if (match.BlueScore > match.RedScore)
            {
                PointUp.SetColor(white);
                PointDown.SetColor(grey);
                Fill(Right, match.BlueTeam);

                // The blue side, drawn in Up, leads. The last card pulls Right's right edge in to
                // keep its left half, and other cards raise its bottom edge to keep the upper
                // half. Offsets are assigned, not added, so calling Init again gives the same
                // rect.
                if (IsLast)
                    rect.offsetMax = new Vector2(-(width - halfWidth), rect.offsetMax.y);
                else
                    rect.offsetMin = new Vector2(rect.offsetMin.x, height - halfHeight);
            }
            else
            {
                // Equal scores also land here, so a tie shows red as leader with blue greyed.
                PointUp.SetColor(grey);
                PointDown.SetColor(white);
                Fill(Right, match.RedTeam);

                // Mirrors the blue case: the last card keeps the right half, and other cards keep
                // the lower half.
                if (IsLast)
                    rect.offsetMin = new Vector2((width - halfWidth), rect.offsetMin.y);
                else
                    rect.offsetMax = new Vector2(rect.offsetMax.x, -(height - halfHeight));
            }
        }
        else
        {
            Right.gameObject.SetActive(false);
            PointUp.gameObject.SetActive(false);
            PointDown.gameObject.SetActive(false);

            FillTag(TagUp, match.BlueTeam);
            FillTag(TagDown, match.RedTeam);
        }
    }

    private void Fill(Image image, TeamInfo team)
    {
        // A null team hides the image rather than drawing an empty bar.
        if (team == null)
        {
            image.gameObject.SetActive(false);
            return;
        }
        image.gameObject.SetActive(true);

        Color red = new Color32(237, 26, 26, 255);
        Color blue = new Color32(135, 255, 242, 255);

        // Colour follows the team's ID, not its side: ID 0 is blue-green wherever it sits, and
        // every other team is red.
        if (team.ID == 0)
            image.color = blue;
        else
            image.color = red;
    }

    private void FillTag(Image image, TeamInfo team)
    {
        if (team == null)
        {
            image.gameObject.SetActive(false);
            return;
        }
        image.gameObject.SetActive(true);

        // Same ID rule as Fill: ID 0 gets MyTag, and any other team gets NormalTag.
        if (team.ID == 0)
            image.sprite = MyTag;
        else
            image.sprite = NormalTag;
    }
}
