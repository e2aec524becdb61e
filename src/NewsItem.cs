/*
 * Lays out one news entry made of a header, date and body label over a background sprite with a
 * box collider. Setup sets the texts and then sizes and stacks everything from the measured label
 * heights. A click opens the stored link with Application.OpenURL.
 */
using UnityEngine;

public class NewsItem : MonoBehaviour
{
    public UILabel HeaderLabel;
    public UILabel BodyLabel;
    public UILabel DateLabel;

    public UISlicedSprite BackgroundSprite;

    public string NewsLink;

    /// <summary>
    /// These fixed paddings in local units set the spacing that Setup uses for the vertical layout.
    /// </summary>
    protected static float topToHeaderPadding = 15.0f;
    protected static float headerToBodyPadding = 10.0f;
    protected static float bodyToBottomPadding = 15.0f;

    public string Title
    {
        get
        {
            return HeaderLabel.text;
        }
        set
        {
            HeaderLabel.text = value;
        }
    }

    public string Text
    {
        get
        {
            return BodyLabel.text;
        }
        set
        {
            BodyLabel.text = value;
        }
    }

    public string Date
    {
        get
        {
            return DateLabel.text;
        }
        set
        {
            DateLabel.text = value;
        }
    }

    /// <summary>
    /// Setup sets the text before it measures, because each height is the label's relativeSize.y
    /// times its y scale. For example, with a header of 20, a date of 10 and a body of 60, the
    /// total height is 15+20+10*2+60+15+10 = 140. The background's y scale becomes 140 and the
    /// collider's y extent 70. The header goes at y 70-15 = 55, the date at 70-45 = 25 and the body
    /// at 70-65 = 5. The method returns this so calls can be chained.
    /// </summary>
    public NewsItem Setup(string header, string body, string date, string link)
    {
        Title = header;
        Text = body;
        Date = date;

        float headerLabelHeight = HeaderLabel.relativeSize.y * HeaderLabel.cachedTransform.localScale.y;
        float bodyLabelHeight = BodyLabel.relativeSize.y * BodyLabel.cachedTransform.localScale.y;
        float dateLabelHeight = DateLabel.relativeSize.y * DateLabel.cachedTransform.localScale.y;
        // The header-to-body padding is counted twice: once above the date and once between the
        // date and the body.
        float totalHeight = NewsItem.topToHeaderPadding + headerLabelHeight + NewsItem.headerToBodyPadding * 2.0f + bodyLabelHeight + NewsItem.bodyToBottomPadding + dateLabelHeight;

        Vector3 newScale = BackgroundSprite.transform.localScale;
        newScale.y = totalHeight;
        BackgroundSprite.transform.localScale = newScale;

        Vector3 headerLabelPos = HeaderLabel.transform.localPosition;
        // Positions are measured down from the top edge at totalHeight/2, so the layout assumes
        // the background is centred on this object.
        headerLabelPos.y = totalHeight / 2.0f - NewsItem.topToHeaderPadding;
        HeaderLabel.transform.localPosition = headerLabelPos;

        Vector3 dateLabelPos = DateLabel.cachedTransform.localPosition;
        dateLabelPos.y = totalHeight / 2.0f - (NewsItem.topToHeaderPadding + headerLabelHeight + NewsItem.headerToBodyPadding);
        DateLabel.transform.localPosition = dateLabelPos;

        Vector3 bodyLabelPos = BodyLabel.transform.localPosition;
        bodyLabelPos.y = totalHeight / 2.0f - (NewsItem.topToHeaderPadding + headerLabelHeight + NewsItem.headerToBodyPadding * 2.0f + dateLabelHeight);
        BodyLabel.transform.localPosition = bodyLabelPos;

        BoxCollider collider = GetComponent<BoxCollider>();
        Vector3 colliderExtents = collider.extents;
        colliderExtents.y = totalHeight / 2.0f;
        // The collider's extents match the background, so the whole entry can be clicked.
        collider.extents = colliderExtents;

        NewsLink = link;

        return this;
    }

    void OnClick()
    {
        Debug.Log("Click!: " + NewsLink);
        Application.OpenURL(NewsLink);
    }
}
