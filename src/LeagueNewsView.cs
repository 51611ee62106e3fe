/*
 * Draws a league article: title and body from keys with parameters, a reporter byline, the date
 * and a picture, all taken from the LeagueNews item.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ver2;

public class LeagueNewsView : NewsContents
{
    public I18nLabel Title;
    public Text Reporter;
    public I18nLabel Date;
    public I18nLabel Contents;

    public RawImage Picture;

    protected override void InitInternal(News news)
    {
        var data = news as LeagueNews;

        // The title uses the news's SubTitle key, not a separate title field.
        Title.text = data.SubTitle;
        Title.SetBuildParam(data.TitleParam);
        Contents.text = data.ContentsKey;
        Contents.SetBuildParam(data.ContentsParam);
        var name = $"news.interview.reporter[{data.ReporterIndex}].name";
        var belong = $"news.interview.reporter[{data.ReporterIndex}].belong_only";
        // Reporter is a plain Text, so both keys are resolved through the table here; the byline
        // uses the belong_only key, unlike the interview views.
        Reporter.text = I18n.Info.Table.Get(name) + " / " + I18n.Info.Table.Get(belong);
        Date.SetBuildParam(new Dictionary<string, string>()
        {
            {  "year", $"{data.Date.Season}" },
            {  "month", $"{data.Date.MonthStr}" },
            {  "week", $"{data.Date.Week}" },
        });

        Picture.texture = data.Texture;
    }
}
