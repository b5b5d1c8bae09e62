/*
 * Public-field classes for startup and update data. BootUpLoadConfig groups an upload URL with
 * version, popup window, notice and contact fields, all strings except the window_open flag.
 * Update pairs an AppVersion with an errorcode; AppVersion holds version, date, content and URL
 * strings plus an integer mold.
 */
using System;

namespace GalriVia.App.Model.Structure
{
    public class BootUpLoadConfig
    {
        public String upload_url;

        public String version_code;
        public String version_date;
        public String version_content;
        public String version_url;
        public String version_type;

        public int window_open;      // 0:不显示   1：显示
        public String window_title;
        public String window_content;
        public String window_btnVal;
        public String window_btnUrl;

        public String notice_title;
        public String notice_cover;
        public String notice_tourl;

        public String qq_name;
        public String qq_number;
    }

    public class Update
    {
        public AppVersion versionInfo;
        public int errorcode;
    }

    public class AppVersion
    {
        public string version;
        public string date;
        public string content;
        public string url;
        public int mold;
    }




}
