/*
 * Extension methods that give pages and master pages the application root path and the current
 * page's file name.
 */
using System;
using System.Web;
using System.Web.UI;
using System.IO;

public static class PageHelper
{
    public static string WebRoot(this MasterPage masterPage)
    {
        // Trimming the trailing slash turns a root application path of "/" into an empty string,
        // so callers can append paths that start with a slash.
        return masterPage.Request.ApplicationPath.TrimEnd('/');
    }

    public static string WebRoot(this Page page)
    {
        return page.Request.ApplicationPath.TrimEnd('/');
    }

    public static string PageName(this MasterPage masterPage)
    {
        var path = masterPage.Page.Request.Url.AbsolutePath;
        // FileInfo.Name keeps only the last path segment, so /Registrations/Edit.aspx yields
        // Edit.aspx. The query string is not part of AbsolutePath.
        var info = new FileInfo(path);

        return info.Name;
    }

    public static string PageName(this Page page)
    {
        var path = page.Request.Url.AbsolutePath;
        var info = new FileInfo(path);

        return info.Name;
    }
}
