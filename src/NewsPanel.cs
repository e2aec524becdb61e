/*
 * Caches news items when GarralioNewsManager raises its ready event. Initialize turns them into
 * NewsItem children of the table and marks the news as read. Enabling the panel asks the table to
 * reposition its children.
 */
using System.Collections.Generic;
using UnityEngine;

public class NewsPanel : MonoBehaviour
{
    public NewsItem NewsItemPrefab;
    public UITable NewsTable;
    public UIDraggablePanel DraggablePanel;    
    public List<GarralioNewsItem> newsItems;


    void Awake()
    {
        // The handler is added in Awake and removed in OnDestroy, so the static event keeps no
        // reference to a destroyed panel.
        GarralioNewsManager.newsReadyEvent += NewsReady;
    }

    void OnDestroy()
    {
        GarralioNewsManager.newsReadyEvent -= NewsReady;
    }

    void NewsReady()
    {
        // Only the list is stored here; the entries are built later in Initialize.
        newsItems = GarralioNewsManager.SharedInstance.GetNewsItems();
    }
    void Initialize()
    {
        // Entries are built only while the table has no children and news has arrived, so repeat
        // calls don't add duplicates.
        if (NewsTable.transform.childCount == 0 && newsItems != null)
        {
            if (newsItems != null)
            {
                foreach (GarralioNewsItem newsItem in newsItems)
                {
                    NewsItem newNewsItem = (NewsItem)Instantiate(NewsItemPrefab);
                    // Each entry gets the draggable panel, so dragging on an entry scrolls the
                    // list.
                    newNewsItem.GetComponent<UIDragPanelContents>().draggablePanel = DraggablePanel;
                    newNewsItem.transform.parent = NewsTable.transform;
                    // Each entry starts at the table's origin, and UITable.Reposition arranges the
                    // children.
                    newNewsItem.transform.localPosition = Vector3.zero;
                    newNewsItem.transform.localRotation = Quaternion.identity;
                    newNewsItem.Setup(newsItem.NewsHeadline, newsItem.NewsBody, newsItem.NewsDate, newsItem.NewsLinkURL);
                }
            }
            GarralioNewsManager.SharedInstance.SetNewsRead();
        }
    }

    void OnEnable()
    {
        NewsTable.Reposition();
    }
}
