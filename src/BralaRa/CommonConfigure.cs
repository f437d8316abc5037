using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using CommonHelper.Language;
using ServerHelper;

namespace BralaRa
{
    /// <summary>
    /// Nearly every member is static; the only instance member is HasValidExtension.
    /// </summary>
    public class CommonConfigure
    {
        /// <summary>
        /// Both localized strings are read once, when the type is first initialized, so a later
        /// language switch does not change them.
        /// </summary>
        public static string FileDemoStr = LanguageManager.GetString(LD_STRING_TABLE.IDS_FILE_DEMO);
        public static string EvritraStr = LanguageManager.GetString(LD_STRING_TABLE.IDS_MY_ATTACHMENTS);
        public static int MaxThreadCount = 3;
        /// <summary>
        /// Set when the type is first initialized, not at any particular login step; the field is
        /// public and writable, so other code may reset it.
        /// </summary>
        public static DateTime BefortLoginDateTime = DateTime.Now;
        public static double ChaoShiHours = 24;
        public static string UpdateDownURL = "http://localhost:17773/Default.aspx";
        public static string UpdataREPath = "";
        /// <summary>
        /// Every asset path is the application's base directory plus "Assets". AddPicture compares
        /// its argument with these exact strings to choose its markup, so a caller has to pass the
        /// same field values and not an equivalent path. CenterPic names an entry "icon" with no
        /// extension.
        /// </summary>
        public static string TopPic = Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Assets"), "title.jpg");
        public static string BottomPic = Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Assets"), "bottom.jpg");
        public static string LeftPic = Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Assets"), "left.jpg");
        public static string RightPic = Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Assets"), "right.jpg");
        public static string CenterPic = Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Assets"), "icon");
        public static string DownloadPic = Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Assets"), "mailDownload.jpg");
        public static string ViewPic = Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Assets"), "mailView.jpg");
        public static string PreviewPic = Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Assets"), "mailPreview.jpg");

        public static double RecordMailValidityTime = 30;

        /// <summary>
        /// The current DPI values and their base values all start at 96, so a rate computed from
        /// them starts at 1.0.
        /// </summary>
        public static double DPIX = 96;
        public static double DPIXBase = 96;
        public static double DPIY = 96;
        public static double DPIYBase = 96;

        public const double MinAttchmentSize = 5;
        public const double MaxAttchmentSize = -1;
        public const int ValidTimeInt = 1;

        //图片大小
        public const int TitleSize = 13248;
        public const int BottomSize = 12456;
        public const int LeftSize = 4607;
        public const int RightSize = 4587;
        public const int DownloadSize = 4607;
        public const int ViewSize = 4607;
        public const int PreviewSize = 4587;
        public const string ShareFolder = "/outlook_CloudAttachments";
        public const string AutoUploadAttachment = "/outlookMailBackupFolder";
        public const int ShareListMaxChar = 30;
        public const int ShareSingleMaxChar = 20 ;

        /// <summary>
        /// Scales a pixel value and truncates toward zero. For example, 33 at rate 1.5 gives 49.5,
        /// which becomes 49, and 100 at rate 1.25 gives 125.
        /// </summary>
        public static int GetToDPIX(int value, double dpiXRate)
        {
            return (int)(value * dpiXRate);
        }

        public static int GetToDPIY(int value, double dpiYRate)
        {
            return (int)(value * dpiYRate);
        }

        /// <summary>
        /// LinkLabel and EnLinkLabel hold the same text.
        /// </summary>
        public const string LinkLabel = "提示：请在邮件正文中下载云附件(Tip：please download cloud attachment in the mail).jpg";

        public const string EnLinkLabel = "提示：请在邮件正文中下载云附件(Tip：please download cloud attachment in the mail).jpg";

        /// <summary>
        /// These file names equal the last path segment of TopPic, BottomPic, LeftPic, RightPic,
        /// DownloadPic, ViewPic and PreviewPic.
        /// </summary>
        public const string TitleJpg = "title.jpg";

        public const string BottomJpg = "bottom.jpg";

        public const string LeftJpg = "left.jpg";

        public const string RightJpg = "right.jpg";

        public const string DownloadJpg = "mailDownload.jpg";

        public const string ViewJpg = "mailView.jpg";

        public const string PreviewJpg = "mailPreview.jpg";

        /// <summary>
        /// A mutable template whose initial text has six placeholders, each placed after "&lt;tr ".
        /// ShareLinkAddToHTMLBody overwrites it with a formatted block whenever it builds a new
        /// link block, so the initial text is only present before the first such call.
        /// </summary>
        public static string sharehtml = @"<div style=""border: 1px solid #ffffff;""><br/><br/><br/><table border=""0"" cellspacing=""5"" cellpadding=""5"" style=""background-color:#ecfafd; border: 1px solid #52b2e2;""><tbody><tr><td><p class=""MsoNormal"" align=""center""style=""text-align:center"">云附件链接添加处</p></td></tr><tr id='aaa22222'><td id='aaao3333'><table><tbody><tr {0}</tr><tr {1}</tr><tr {2}</tr><tr {3}</tr><tr {4}</tr><tr {5}</tr></tbody></table></td></tr></tbody></table><br/><br/><br/></div>";

        /// <summary>
        /// {0} goes right after "&lt;div ". ShareLinkAddToHTMLBody fills it with
        /// shareMark.ShareMarkTwo, so the resulting div carries that marker text.
        /// </summary>
        public static string NewShareHtml = @"<div {0}<span lang=EN-US><o:p>&nbsp;</o:p></span></div>";
        public static string NewOnlyShareHtml = @"
        <div {0}
            <table border='0' cellpadding='0' cellspacing='0'>
                <tr>
                    <td colspan='5'>
                        <img src='file://{1}'></img>
                    </td>
                </tr>
                <tr>
                    <td colspan='5'>
                        <img src='file://{2}'></img>
                    </td>
                </tr>
            </table>
        </div>";
        /// <summary>
        /// Same layout as NewOnlyShareHtml, but {1} and {2} take ready-made image markup, such as
        /// the cid: tags returned by AddPicture. An empty string leaves the fixed-height cell
        /// empty.
        /// </summary>
        public static string OutlookSendNewOnlyShareHtml = @"
        <div {0}
            <table border='0' cellpadding='0' cellspacing='0'>
                <tr>
                    <td height='53' colspan='7'>
                        {1}
                    </td>
                </tr>
                <tr>
                    <td height='45' colspan='7'>
                        {2}
                    </td>
                </tr>
            </table>
        </div>";

        /// <summary>
        /// Placeholders: {0} is the link target, used by both anchors. {1}, {4} and {5} are file
        /// paths for images. {2} is the displayed name and {3} the size text. {6} and {7} follow
        /// the size text inside the same span.
        /// </summary>
        public static string NewShareTable = @"
                                            <tr>
                                                <td Bgcolor='#ffffff'><p class=MsoNormal align='left'><img src='file://{4}'></img></p></td>
                                                <td Bgcolor='#ffffff'><a vlign='center' href='{0}' target='_blank'><img vlign='center' border='0' src='file://{1}'/></a></td>
                                                <td Bgcolor='#ffffff'><span lang='EN-US' style='cursor: pointer;font-size:13.0px; font-family:'Microsoft yahei'; color:#373737;'><a href='{0}' target='_blank' style='color:#373737;
                				                        white-space: nowrap; font-size:13.0px;'><span lang='EN-US' style='font-size:13.0px;'>{2}</span></a></span></td>
                                                <td Bgcolor='#ffffff'><p class='MsoNormal' align='right' style='text-align:right; margin-right:21px;'><span style='font-size:12.0px; text-align:right; font-family:宋体; color:#373737;'>大小<span lang='EN-US' style='font-size:12.0px;'>:{3}&nbsp;&nbsp;&nbsp;</span>{6}{7}</span></p></td>
                                                <td Bgcolor='#ffffff'><p class='MsoNormal' align='right' style='text-align:right;'><img src='file://{5}'></img></p></td>
                                            </tr>";
        /// <summary>
        /// Uses the same placeholder numbering as NewShareTable. Only the fourth cell differs: the
        /// size label before {3} is replaced with non-breaking spaces.
        /// </summary>
        public static string NewShareTableFolder = @"
                                            <tr>
                                                <td Bgcolor='#ffffff'><p class=MsoNormal align='left'><img src='file://{4}'></img></p></td>
                                                <td Bgcolor='#ffffff'><a vlign='center' href='{0}' target='_blank'><img vlign='center' border='0' src='file://{1}'/></a></td>
                                                <td Bgcolor='#ffffff'><span lang='EN-US' style='cursor: pointer;font-size:13.0px; font-family:'Microsoft yahei'; color:#373737;'><a href='{0}' target='_blank' style='color:#373737;
                				                        white-space: nowrap; font-size:13.0px;'><span lang='EN-US' style='font-size:13.0px;'>{2}</span></a></span></td>
                                                <td Bgcolor='#ffffff'><p class='MsoNormal' align='right' style='text-align:right; margin-right:21px;'><span style='font-size:12.0px; text-align:right; font-family:宋体; color:#373737;'>&nbsp;&nbsp;&nbsp;&nbsp;<span lang='EN-US' style='font-size:12.0px;'>&nbsp;{3}&nbsp;&nbsp;&nbsp;</span>{6}{7}</span></p></td>
                                                <td Bgcolor='#ffffff'><p class='MsoNormal' align='right' style='text-align:right;'><img src='file://{5}'></img></p></td>
                                            </tr>";
        /// <summary>
        /// The Preview, ViewHtml and Download fragments take an image file path in {1}. The CA and
        /// _NoSend variants take inline markup or text in {1} instead. All of them link to {0} in a
        /// new window.
        /// </summary>
        public static string Preview = @"<span lang='EN-US' style='cursor: pointer;font-size:13.0px; font-family:Microsoft yahei; color:#58944E; margin-left:21px;'><a href='{0}' target='_blank' title='预览' style='color:#58944E; white-space: nowrap; font-size:13.0px;'><img src='file://{1}'></img></a><span>&nbsp;&nbsp;&nbsp;</span></span>";
        public static string PreviewCA = @"<span lang='EN-US' style='cursor: pointer;font-size:13.0px; font-family:Microsoft yahei; color:#58944E; margin-left:21px;'><a href='{0}' target='_blank' title='预览' style='color:#58944E; white-space: nowrap; font-size:13.0px;'>{1}</a><span>&nbsp;&nbsp;&nbsp;</span></span>";
        /// <summary>
        /// The None variants have no href and no placeholders; they only hold non-breaking spaces,
        /// so nothing can be clicked.
        /// </summary>
        public static string PreviewNone = @"<span lang='EN-US' style='cursor: pointer;font-size:13.0px; font-family:Microsoft yahei; color:#58944E; margin-left:21px;'><a target='_blank' title='预览' style='color:#58944E; white-space: nowrap; font-size:13.0px;'><span>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;</span></a><span>&nbsp;&nbsp;&nbsp;</span></span>";
        public static string ViewHtml = @"<span lang='EN-US' style='cursor: pointer;font-size:13.0px; font-family:Microsoft yahei; color:#58944E; margin-left:21px;'><a href='{0}' target='_blank' title='查看' style='color:#58944E; white-space: nowrap; font-size:13.0px;'><img src='file://{1}'></img></a></span>";
        public static string Download = @"<span lang='EN-US' style='cursor: pointer;font-size:13.0px; font-family:Microsoft yahei; color:#58944E; margin-left:21px;'><a href='{0}' target='_blank' title='下载' style='color:#58944E; white-space: nowrap; font-size:13.0px;'><img src='file://{1}'></img></a></span>";
        public static string DownloadCA = @"<span lang='EN-US' style='cursor: pointer;font-size:13.0px; font-family:Microsoft yahei; color:#58944E; margin-left:21px;'><a href='{0}' target='_blank' title='下载' style='color:#58944E; white-space: nowrap; font-size:13.0px;'>{1}</a></span>";
        public static string DownloadNone = @"<span lang='EN-US' style='cursor: pointer;font-size:13.0px; font-family:Microsoft yahei; color:#58944E; margin-left:21px;'><a target='_blank' title='下载' style='color:#58944E; white-space: nowrap; font-size:13.0px;'><span>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;</span></a></span>";
        public static string Preview_NoSend = @"<span lang='EN-US' style='cursor: pointer;font-size:13.0px; font-family:Microsoft yahei; color:#58944E; margin-left:21px;'><a href='{0}' target='_blank' title='预览' style='color:#58944E; white-space: nowrap; font-size:13.0px;'>{1}</a><span>&nbsp;&nbsp;&nbsp;</span></span>";
        public static string Download_NoSend = @"<span lang='EN-US' style='cursor: pointer;font-size:13.0px; font-family:Microsoft yahei; color:#58944E; margin-left:21px;'><a href='{0}' target='_blank' title='下载' style='color:#58944E; white-space: nowrap; font-size:13.0px;'>{1}</a></span>";
        public static string OutlookSendNewShareTable = @"
                                            <tr>
                                                <td style='background:white;padding:0cm 0cm 0cm 0cm'>{4}</td>
                                                <td style='background:white;padding:0cm 0cm 0cm 0cm'><a vlign='center' href='{0}' target='_blank'>{1}</a></td>
                                                <td style='background:white;padding:0cm 0cm 0cm 0cm'><span lang='EN-US' style='cursor: pointer;font-size:13.0px; font-family:'Microsoft yahei'; color:#373737;'><a href='{0}' target='_blank' style='color:#373737;
                				                        white-space: nowrap; font-size:13.0px;'><span lang='EN-US' style='font-size:13.0px;'>{2}</span></a></span></td>
                                                <td style='background:white;padding:0cm 0cm 0cm 0cm'><p class='MsoNormal' align='right' style='text-align:right; margin-right:21px;'><span align='right' style='font-size:12.0px; text-align:right; font-family:宋体; color:#373737;'>大小<span lang='EN-US' style='font-size:12.0px;'>:{3}&nbsp;&nbsp;&nbsp;</span>{6}{7}</span></p></td>
                                                <td style='background:white;padding:0cm 0cm 0cm 0cm'>{5}</td>
                                            </tr>";

        /// <summary>
        /// Placeholders: {0} is the link target. {1} is a base address to which "/img/fileicon/"
        /// and the icon file name {2} are appended. {3} is the displayed name, {4} the size text
        /// and {5} the expiry text. The footer table is fixed and has no placeholders.
        /// </summary>
        public static string FromNetShareTable = @"<div>
                                                    <table class='MsoNormalTable' border='0' width='318px' height='100px' cellspacing='0' cellpadding='0' style='width:318px;background-color:white; border: 1px solid #E0E0E0;'>
                                                        <tbody>
                                                            <tr>
                                                                <td width='75px' height='75px' align='center'>
                                                                    <a style='text-decoration:none;cursor: pointer;width:40px;height:50px;' href='{0}' target='_blank' >
                                                                        <img src='{1}/img/fileicon/{2}' border='0'>
                                                                    </a>
                                                                </td>
                                                                <td>
                                                                    <table width='318px' style='padding:10px 0px 0px 0px'>
                                                                        <tbody>
                                                                            <tr>
                                                                                <td height='40px' width='120px' align='left' style='width:140px;font-size:18px; color:#373737; font-weight:bold;height:24px;
                                                                                     line-height:40px; vertical-align:middle;padding-right:10px;text-overflow: ellipsis;font-family:'Microsoft yahei';
                                                                                    display: inline-block;max-width: 140px;overflow: hidden;white-space: nowrap;height: 40px;min-width: 140px;'>
                                                                                    <a style='width:140px;height:40px;cursor: pointer;font-size:17px;font-family:'Microsoft yahei';color:#373737;' href='{0}' target='_blank'><span lang='EN-US' width='120px' style='width:120px;color:#373737;'>{3}</span></span></a>
                                                                                </td>
                                                                            </tr>
                                                                            <tr>
                                                                                <td height='27px' style='font-family:'Microsoft yahei';font-size:17px; color:#373737; height:20px;line-height:20px;padding-right:10px;'><span style='font-size:12.0px;font-family:'Microsoft yahei';color:#373737;'>大小:<span lang='EN-US'>{4}</span></span>&nbsp;&nbsp;&nbsp;<span style='font-size:12.0px;font-family:'Microsoft yahei';color:#373737;'>到期:<span lang='EN-US'>{5}</span></span></td>
                                                                            </tr>
                                                                            <tr>
                                                                                <td height='8px' style='font-size:12px; color:#939ca9; height:10px;padding-right:10px;'></td>
                                                                            </tr>
                                                                        </tbody>
                                                                    </table>
                                                                </td>
                                                            </tr>
                                                        </tbody>
                                                    </table>
                                                    <table class='MsoNormalTable' border='0' cellpadding='0' width='320px' style='width:320px;height:18.75pt;background:#52B2E2'>
                                                        <tbody>                
                                                            <tr>
                                                                <td height='18.75pt'  style='text-align:center;font-size:12px;' vaign='middle' colspan='2' bgcolor='#52B2E2'>
                                                                     <p class='MsoNormal' align='left' style='text-align:center'>
                                                                        <span lang='EN-US' style='font-size:9.0pt;font-family:'Microsoft yahei';color:#373737'>
                                                                            <a href='https://console.mailcloud.example' style=' cursor: pointer;font-size:12px;font-family:'Microsoft yahei';text-decoration:none;color:#white' target='_blank'>
                                                                                <span style='color:white'>来自zBox邮件云附件</span>
                                                                            </a>
                                                                        </span>
                                                                        <span lang='EN-US'>
                                                                           <o:p></o:p>
                                                                        </span>
                                                                    </p>
                                                                </td>
                                                            </tr>
                                                        </tbody>
                                                    </table>
                                                   </div>";

        /// <summary>
        /// shareheader and shareender wrap a link as a complete HTML document declaring gb2312.
        /// ShareLinkAddToHTMLBody appends that wrapped document to the end of the body when it
        /// finds no marker.
        /// </summary>
        public static string shareheader = @"<!doctype html>
                                                <html>
                                                    <head>
                                                        <title></title>
                                                        <meta charset='gb2312'/>
                                                    </head>
                                                <body>
                                                ";
        public static string shareender = @"</body>
                                        </html>";

        /// <summary>
        /// Overwritten on each ShareLinkAddToHTMLBody call with ShareMarkTwo and ShareMarkTwo2.
        /// After that, only their lengths are used, as offsets just past a found marker.
        /// </summary>
        public static string dafujian1 = "<span lang=EN-US><o:p>&nbsp;</o:p></span>";
        public static string dafujian2 = "";

        /// <summary>
        /// The anchor after which link rows are inserted. The search always starts past the end of
        /// a marker, so it finds the first row that closes after that marker.
        /// </summary>
        public static string TR = "</tr>";

        /// <summary>
        /// Returns the body with sharelink inserted, and the result has to replace the mail's HTML.
        /// If a block marker (ShareMarkOne or ShareMarkOne2) is found, the link goes right after
        /// that marker's first "&lt;/tr&gt;". Otherwise a new block goes after the
        /// ShareMarkTwo/ShareMarkTwo2 marker and the link goes into it. If neither marker is found,
        /// a wrapped document is appended. The dateTime and shareindex parameters are not read
        /// here. When isLocalShare is false and no block exists yet, mailitem must not be null,
        /// because AddPicture adds attachments to it.
        /// </summary>
        public static string ShareLinkAddToHTMLBody(string HTMLBody, ShareMark shareMark, string sharelink, string dateTime, bool isLocalShare, int shareindex = 0, Microsoft.Office.Interop.Outlook.MailItem mailitem = null)
        {
            // Two spellings are checked for each marker, ShareMarkTwo and ShareMarkTwo2 (and
            // ShareMarkOne2 later), because the body can hold either form. For example, the same
            // id appears both quoted and unquoted on the next lines.
            string newvalue = shareMark.ShareMarkTwo;
            string newvalue2 = shareMark.ShareMarkTwo2;

            // An existing div with this id has its opening "id=...>" text replaced by
            // ShareMarkTwo, which reuses that div as the marker div. The replacement applies to
            // every occurrence.
            string oldvalue1 = "id='EvritraDiv'>";
            string oldvalue2 = "id=EvritraDiv>";
            if (HTMLBody.Contains(oldvalue1))
            {
                HTMLBody = HTMLBody.Replace(oldvalue1, shareMark.ShareMarkTwo);
            }
            else if (HTMLBody.Contains(oldvalue2))
            {
                HTMLBody = HTMLBody.Replace(oldvalue2, shareMark.ShareMarkTwo);
            }

            // These are shared static fields, so the values left here are visible to any other
            // code that reads them until the next call.
            dafujian1 = newvalue;
            dafujian2 = newvalue2;
            string inserthtml = string.Format(NewShareHtml, shareMark.ShareMarkTwo);
            // The body is changed only when neither marker form is present. Skipping the check
            // would add a second marker div on every call.
            if (!HTMLBody.Contains(newvalue) && !HTMLBody.Contains(newvalue2))
            {
                // The code relies on the body having a "<body" tag followed by a "<div". The
                // paragraph and marker div go right after the first '>' that follows that div's
                // tag name, which makes them the first content inside the div.
                string bodytag = "<body";
                int h = HTMLBody.IndexOf(bodytag);
                string divtag = "<div";
                int j = HTMLBody.IndexOf(divtag, h + bodytag.Length);
                string ppendtag = ">";
                int k = HTMLBody.IndexOf(ppendtag, j + divtag.Length);
                HTMLBody = HTMLBody.Insert(k + ppendtag.Length, @"<p class=MsoNormal><span lang=EN-US><o:p>&nbsp;</o:p></span></p>" + inserthtml);
            }
            if (isLocalShare)
            {
                // sharehtml is rebuilt even when an existing block makes it unnecessary. It is
                // only inserted in the no-block case below.
                sharehtml = string.Format(NewOnlyShareHtml, shareMark.ShareMarkOne, TopPic, BottomPic);
                string oldsharevalue = shareMark.ShareMarkOne;
                string oldsharevalue2 = shareMark.ShareMarkOne2;
                // Each insertion goes directly after the first row of the existing block. Adding
                // links A and then B therefore leaves B above A, both below the top image.
                if (HTMLBody.Contains(oldsharevalue))
                {
                    int m2 = HTMLBody.IndexOf(oldsharevalue);
                    m2 = HTMLBody.IndexOf(TR, m2 + oldsharevalue.Length);
                    HTMLBody = HTMLBody.Insert(m2 + TR.Length, sharelink);
                }
                else if (HTMLBody.Contains(oldsharevalue2))
                {
                    int m2 = HTMLBody.IndexOf(oldsharevalue2);
                    m2 = HTMLBody.IndexOf(TR, m2 + oldsharevalue2.Length);
                    HTMLBody = HTMLBody.Insert(m2 + TR.Length, sharelink);
                }
                else
                {
                    // The new block goes immediately after the marker's text. The offset uses the
                    // length of dafujian1, which was just set to newvalue, so it points exactly
                    // past the marker that was found.
                    if (HTMLBody.Contains(newvalue))
                    {
                        int i = HTMLBody.IndexOf(newvalue);
                        HTMLBody = HTMLBody.Insert(i + dafujian1.Length, sharehtml);
                    }
                    else if (HTMLBody.Contains(newvalue2))
                    {
                        int n = HTMLBody.IndexOf(newvalue2);
                        HTMLBody = HTMLBody.Insert(n + dafujian2.Length, sharehtml);
                    }

                    // The block marker is searched for again because the block inserted just above
                    // contains ShareMarkOne, which lets the link land inside the new block.
                    if (HTMLBody.Contains(oldsharevalue))
                    {
                        int m2 = HTMLBody.IndexOf(oldsharevalue);
                        m2 = HTMLBody.IndexOf(TR, m2 + oldsharevalue.Length);
                        HTMLBody = HTMLBody.Insert(m2 + TR.Length, sharelink);
                    }
                    else if (HTMLBody.Contains(oldsharevalue2))
                    {
                        int m2 = HTMLBody.IndexOf(oldsharevalue2);
                        m2 = HTMLBody.IndexOf(TR, m2 + oldsharevalue2.Length);
                        HTMLBody = HTMLBody.Insert(m2 + TR.Length, sharelink);
                    }
                    else
                    {
                        // Reached only when the body has neither marker form even after the
                        // attempted insert. The link is appended as its own HTML document after
                        // the existing content.
                        HTMLBody = HTMLBody + shareheader + sharelink + shareender;
                    }
                }

            }
            else
            {
                // Same marker logic as the local branch. Images are embedded only when no block
                // exists yet, so links added to an existing block do not attach the header and
                // footer images again.
                string oldvalue = shareMark.ShareMarkOne;
                string oldvalueOne2 = shareMark.ShareMarkOne2;
                if (HTMLBody.Contains(oldvalue))
                {
                    int m2 = HTMLBody.IndexOf(oldvalue);
                    m2 = HTMLBody.IndexOf(TR, m2 + oldvalue.Length);
                    HTMLBody = HTMLBody.Insert(m2 + TR.Length, sharelink);
                }
                else if (HTMLBody.Contains(oldvalueOne2))
                {
                    int m2 = HTMLBody.IndexOf(oldvalueOne2);
                    m2 = HTMLBody.IndexOf(TR, m2 + oldvalueOne2.Length);
                    HTMLBody = HTMLBody.Insert(m2 + TR.Length, sharelink);
                }
                else
                {
                    // Each call adds a new embedded attachment with a new content id. If an image
                    // file is missing, its cell is left empty.
                    string topPicPath = AddPicture(TopPic, mailitem);
                    string bottomPicPath = AddPicture(BottomPic, mailitem);
                    // In this branch sharehtml is built only after the images are embedded,
                    // because {1} and {2} need the cid markup that AddPicture returns.
                    sharehtml = string.Format(OutlookSendNewOnlyShareHtml, shareMark.ShareMarkOne, topPicPath, bottomPicPath);
                    if (HTMLBody.Contains(newvalue))
                    {
                        int i = HTMLBody.IndexOf(newvalue);
                        HTMLBody = HTMLBody.Insert(i + dafujian1.Length, sharehtml);
                    }
                    else if (HTMLBody.Contains(newvalue2))
                    {
                        int n = HTMLBody.IndexOf(newvalue2);
                        HTMLBody = HTMLBody.Insert(n + dafujian2.Length, sharehtml);
                    }

                    if (HTMLBody.Contains(oldvalue))
                    {
                        int m2 = HTMLBody.IndexOf(oldvalue);
                        m2 = HTMLBody.IndexOf(TR, m2 + oldvalue.Length);
                        HTMLBody = HTMLBody.Insert(m2 + TR.Length, sharelink);
                    }
                    else if (HTMLBody.Contains(oldvalueOne2))
                    {
                        int m2 = HTMLBody.IndexOf(oldvalueOne2);
                        m2 = HTMLBody.IndexOf(TR, m2 + oldvalueOne2.Length);
                        HTMLBody = HTMLBody.Insert(m2 + TR.Length, sharelink);
                    }
                    else
                    {
                        // This fallback appends the link with shareheader and shareender, as in
                        // the local branch.
                        HTMLBody = HTMLBody + shareheader + sharelink + shareender;
                    }
                }

            }
            // Any marker that was not found leaves the body unchanged apart from the steps that
            // did succeed.
            return HTMLBody;
        }

        /// <summary>
        /// Embeds an image file in the mail and returns an img tag that refers to it by content id.
        /// It returns an empty string when the file does not exist. Loading and disposing the image
        /// first makes a file that cannot be decoded as an image throw before any attachment is
        /// added.
        /// </summary>
        public static string AddPicture(string path, Microsoft.Office.Interop.Outlook.MailItem mail)
        {
            if (File.Exists(path))
            {
                System.Drawing.Image.FromFile(path).Dispose();
                Microsoft.Office.Interop.Outlook.Attachment emailAttachment = mail.Attachments.Add(path, Microsoft.Office.Interop.Outlook.OlAttachmentType.olEmbeddeditem, null, System.Reflection.Missing.Value);
                // The content id is the file name plus '@' plus a fresh GUID, for example
                // "title.jpg@" followed by the GUID. GetInternalFileNames reads the file name back
                // from the text before the '@'.
                string cidExt = string.Format("{0}@{1}", Path.GetFileName(path), GetUid());
                // The content id is stored on the attachment under the given MAPI property, and
                // the returned tag uses the same value in its cid: URL.
                emailAttachment.PropertyAccessor.SetProperty("http://schemas.microsoft.com/mapi/proptag/0x3712001E", cidExt);

                string bodyStr = "";
                // Only RightPic gets a right-aligned paragraph wrapper. All other paths, including
                // LeftPic, TopPic and BottomPic, get the same bare img tag.
                if (path == RightPic)
                {
                    bodyStr = String.Format("<p class='MsoNormal' align='right' style='text-align:right;'><img src='cid:{0}'></img></p>", cidExt);
                }
                else if (path == LeftPic)
                {
                    bodyStr = String.Format("<img src='cid:{0}'></img>", cidExt);
                }
                else if (path == TopPic || path == BottomPic)
                {
                    bodyStr = String.Format("<img src='cid:{0}'></img>", cidExt);
                }
                else
                {
                    bodyStr = String.Format("<img src='cid:{0}'></img>", cidExt);
                }

                return bodyStr;
            }
            return "";

        }

        /// <summary>
        /// Returns a new GUID string on each call, so embedding the same file twice still gives two
        /// distinct content ids.
        /// </summary>
        public static string GetUid()
        {
            return Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Maps a lowercase extension without the dot (for example "docx") to an icon base name
        /// (for example "word"). It stays empty until CreatDic runs.
        /// </summary>
        private static Dictionary<string, string> dic = new Dictionary<string, string>();

        /// <summary>
        /// Scans dic for an exact match with the lowercased argument and returns the mapped name
        /// plus "_50.jpg". For example, "DOCX" gives "word_50.jpg", while ".docx" (with its dot) or
        /// any unknown value gives "other_50.jpg". While dic is empty, ToLower is never called, so
        /// a null argument only throws once the table is filled.
        /// </summary>
        public static string GetFolderIcon(string folder)
        {
            string st = "other";
            foreach (KeyValuePair<string, string> item in dic)
            {
                if (item.Key == folder.ToLower())
                {
                    st = item.Value;
                    break;
                }
            }
            return st + "_50.jpg";
        }

        /// <summary>
        /// Uses the same lookup and the same "_50.jpg" suffix as GetFolderIcon.
        /// </summary>
        public static string GetFolderIcon_16(string folder)
        {
            string st = "other";
            foreach (KeyValuePair<string, string> item in dic)
            {
                if (item.Key == folder.ToLower())
                {
                    st = item.Value;
                    break;
                }
            }
            return st + "_50.jpg";
        }

        /// <summary>
        /// Shortens text to a display width where characters above 127 count 2 and others count 1,
        /// adds "..." on overflow, and pads with spaces. For example, "abcdefghij" with max 10
        /// keeps "abcde" (width 5 = max-5). "f" raises the width to 6, so the result is "abcde..."
        /// with a counted width of 9 and no padding. "ab" with max 10 gets seven spaces added,
        /// reaching width 9 (max-1).
        /// </summary>
        public static string GetSpitChinessString(string text, int max)
        {
            string mark = "";
            int z = 0;
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] > 127)
                {
                    z += 2;
                }
                else
                {
                    z++;
                }
                // The max-5 cutoff reserves room for the three-character ellipsis. When max is
                // below 6, the first character already overflows, so non-empty text becomes just
                // "...".
                if (z <= max-5)
                {
                    mark += text[i];
                }
                else
                {
                    // The width of the overflowing character was already added even though that
                    // character is dropped. With the 3 for the dots, this makes padding stop
                    // earlier than it does for short text.
                    mark += "...";
                    z += 3;
                    break;
                }
            }
            // Padding stops at max-1. Empty text therefore becomes max-1 spaces, and text that is
            // already wider gets no padding.
            while (z < max-1)
            {
                mark += " ";
                z++;
            }
            return mark;
        }

        /// <summary>
        /// Replaces each of the nine characters that Windows forbids in file names with a space, so
        /// the length is unchanged. For example, "a/b:c" becomes "a b c".
        /// </summary>
        public static string ExChar(string str)
        {
            return str.Replace('\\', ' ').Replace('/', ' ').Replace(':', ' ').Replace('*', ' ').Replace('?', ' ')
                .Replace('"', ' ').Replace('<', ' ').Replace('>', ' ').Replace('|', ' ');
        }

        /// <summary>
        /// Uses the same lookup and the same "_50.jpg" suffix as GetFolderIcon.
        /// </summary>
        public static string GetFolderExplorerIcon(string folder)
        {
            string st = "other";
            foreach (KeyValuePair<string, string> item in dic)
            {
                if (item.Key == folder.ToLower())
                {
                    st = item.Value;
                    break;
                }
            }
            return st + "_50.jpg";
        }
        /// <summary>
        /// Picks the largest 1024-based unit in which the value is at least 1, with two decimals
        /// and the current culture's number format. For example, 1536 gives "1.50 KB" and 1023
        /// gives "1023.00 B". Negative sizes never reach a whole unit, so they fall through to
        /// bytes: -2048 gives "-2048.00 B".
        /// </summary>
        public static string ToSizeString(long size)
        {
            double tb = (double)size / 1024.0 / 1024.0 / 1024.0 / 1024.0;
            if ((int)tb > 0) { return tb.ToString("0.00") + " TB"; }
            double gb = (double)size / 1024.0 / 1024.0 / 1024.0;
            if ((int)gb > 0) { return gb.ToString("0.00") + " GB"; }
            double mb = (double)size / 1024.0 / 1024.0;
            if ((int)mb > 0) { return mb.ToString("0.00") + " MB"; }
            double kb = (double)size / 1024.0;
            if ((int)kb > 0) { return kb.ToString("0.00") + " KB"; }
            return size.ToString("0.00") + " B";
        }
        /// <summary>
        /// Uses the same unit selection as ToSizeString, with "/s" appended. For example, 2621440
        /// gives "2.50 MB/s".
        /// </summary>
        public static string ToSpeedString(double speed)
        {
            // Infinite speeds and the two double extremes show as "0 B/s" instead of a huge or
            // meaningless figure.
            if (double.IsInfinity(speed) ||
                speed == double.MinValue ||
                speed == double.MaxValue)
            {
                return "0 B/s";
            }
            double tb = speed / 1024.0 / 1024.0 / 1024.0 / 1024.0;
            if ((int)tb > 0) { return tb.ToString("0.00") + " TB/s"; }
            double gb = speed / 1024.0 / 1024.0 / 1024.0;
            if ((int)gb > 0) { return gb.ToString("0.00") + " GB/s"; }
            double mb = speed / 1024.0 / 1024.0;
            if ((int)mb > 0) { return mb.ToString("0.00") + " MB/s"; }
            double kb = speed / 1024.0;
            if ((int)kb > 0) { return kb.ToString("0.00") + " KB/s"; }
            return speed.ToString("0.00") + " B/s";
        }

        /// <summary>
        /// Turns a validity option index into a day count: 0→1, 1→7, 2→14, 3→30, 4→60. Any other
        /// index, including negative ones, also gives 60.
        /// </summary>
        public static int ToValidDayNumber(int validdatetimeint)
        {
            switch (validdatetimeint)
            {
                case 0:
                    return 1;
                case 1:
                    return 7;
                case 2:
                    return 14;
                case 3:
                    return 30;
                case 4:
                    return 60;
                default:
                    return 60;
            }
        }

        /// <summary>
        /// Takes a day count, not an index. Only 7, 30, 90, 365 and 1825 have their own labels, and
        /// every other value gets the same label as 1825. Of ToValidDayNumber's outputs, only 7 and
        /// 30 have their own label here.
        /// </summary>
        public static string ToValidDayString(int validNumber)
        {
            switch (validNumber)
            {
                case 7:
                    return "7天";
                case 30:
                    return "30天";
                case 90:
                    return "90天";
                case 365:
                    return "1年";
                case 1825:
                    return "5年";
                default:
                    return "5年";
            }
        }

        /// <summary>
        /// Uses the same indices as ToValidDayNumber and adds to the current local time. Indices
        /// outside 0–4 return DateTime.MaxValue, which means no expiry date, whereas
        /// ToValidDayNumber gives 60 days for the same input.
        /// </summary>
        public static DateTime ToValidDateTime(int validdatetimeint)
        {
            switch (validdatetimeint)
            {
                case 0:
                    return DateTime.Now.AddDays(1);
                case 1:
                    return DateTime.Now.AddDays(7);
                case 2:
                    return DateTime.Now.AddDays(14);
                case 3:
                    // Indices 3 and 4 add calendar months, so the real span can differ from the 30
                    // and 60 days that ToValidDayNumber reports. AddMonths also moves a day that
                    // does not exist in the target month to that month's last day.
                    return DateTime.Now.AddMonths(1);
                case 4:
                    return DateTime.Now.AddMonths(2);
                default:
                    return DateTime.MaxValue;
            }
        }

        /// <summary>
        /// Collects the file-name part of every cid: reference inside img tags, in document order.
        /// Because the body is lowercased first, the names come back in lowercase, and duplicates
        /// are kept.
        /// </summary>
        public static List<string> GetInternalFileNames(string sHTMLBody)
        {
            Int32 iPos = 0;
            List<string> lstInternalFileNames = null;

            try
            {
                lstInternalFileNames = new List<string>();

                sHTMLBody = sHTMLBody.ToLower();

                Int32 iPos1;
                do
                {
                    // The search resumes at the '>' that closed the previous tag, so each img tag
                    // is read once. When no further "<img" is found, iPos1 is -1 and the loop
                    // ends.
                    iPos1 = sHTMLBody.IndexOf("<img", iPos);

                    if (iPos1 > -1)
                    {
                        // If an "<img" has no closing '>', iPos becomes -1 and the Substring
                        // length is negative. The resulting exception is swallowed, and the names
                        // found up to that point are returned.
                        iPos = sHTMLBody.IndexOf(">", iPos1);

                        String sSrc = sHTMLBody.Substring(iPos1, iPos - iPos1 + 1);

                        if (sSrc.Contains("cid:"))
                        {
                            Int32 iPosCid = sSrc.IndexOf("cid:");
                            // The tag text always starts with "<img", so a "cid:" inside it is
                            // found at an index above 0.
                            if (iPosCid > 0)
                            {
                                Int32 iPos3 = sSrc.IndexOf("@", iPosCid);
                                if (iPos3 > 0)
                                {
                                    // Takes the text between "cid:" and the first '@' after it,
                                    // for example "cid:title.jpg@x" gives "title.jpg".
                                    lstInternalFileNames.Add(sSrc.Substring(iPosCid + 4, iPos3 - iPosCid - 4));
                                }
                            }
                        }

                    }
                }
                while (iPos1 > -1);
              
            }
            catch (Exception)
            {
            }

            // The list is created before any work that can throw, so the method returns an empty
            // or partial list, never null.
            return lstInternalFileNames;
        }

        /// <summary>
        /// Returns false when the extension contains "dat", "ics" or "vcf" anywhere. This is a
        /// case-sensitive substring test, so ".data" is rejected but ".DAT" passes.
        /// </summary>
        private bool HasValidExtension(string fileName)
        {
            return Path.GetExtension(fileName).IndexOf("dat") == -1 &&
                Path.GetExtension(fileName).IndexOf("ics") == -1 &&
                Path.GetExtension(fileName).IndexOf("vcf") == -1;
        }

        /// <summary>
        /// Fills dic using Dictionary.Add, which throws ArgumentException on a duplicate key. The
        /// method can therefore succeed only once per process, and every key is unique within it.
        /// Keys are lowercase and have no dot, which matches how the icon lookups compare them.
        /// </summary>
        public static void CreatDic()
        {
            //文档类型
            //word
            dic.Add("doc", "word");
            dic.Add("docx", "word");
            dic.Add("rtf", "word");
            dic.Add("txt", "text");
            //图片
            dic.Add("jpg", "pic");
            dic.Add("jpeg", "pic");
            dic.Add("png", "pic");
            dic.Add("bmp", "pic");
            dic.Add("gif", "pic");
            dic.Add("tiff", "pic");
            dic.Add("tif", "pic");
            dic.Add("pcx", "pic");
            dic.Add("thm", "pic");
            dic.Add("yuv", "pic");
            dic.Add("pic", "pic");
            //eps
            dic.Add("eps", "svg");
            //ps
            dic.Add("psd", "ps");
            //ai
            dic.Add("ai", "ai");
            //ppt
            dic.Add("pps", "ppt");
            dic.Add("ppsx", "ppt");
            dic.Add("ppt", "ppt");
            dic.Add("pptx", "ppt");
            //excel
            dic.Add("xls", "excel");
            dic.Add("xlsx", "excel");
            dic.Add("csv", "excel");
            //lock
            dic.Add("lock", "lock");
            //pdf
            dic.Add("pct", "pdf");
            dic.Add("pdf", "pdf");
            dic.Add("pmd", "pdf");
            //音乐类型：
            //music
            dic.Add("mp3", "music");
            dic.Add("wma", "music");
            dic.Add("ra", "music");
            dic.Add("wav", "music");
            dic.Add("mid", "music");
            dic.Add("vqf", "music");
            dic.Add("aif", "music");
            dic.Add("au", "music");
            dic.Add("dsp", "music");
            dic.Add("cmf", "music");
            dic.Add("cda", "music");
            dic.Add("mod", "music");
            dic.Add("iff", "music");
            dic.Add("m3u", "music");
            dic.Add("m4a", "music");
            dic.Add("mpa", "music");
            dic.Add("aiff", "music");
            dic.Add("flac", "music");
            dic.Add("aac", "music");
            dic.Add("ac3", "music");
            dic.Add("amr", "music");
            dic.Add("m4r", "music");
            dic.Add("ogg", "music");
            dic.Add("wv", "music");
            dic.Add("mp2", "music");
            dic.Add("ram", "music");
            dic.Add("ape", "music");

            //视频类型：
            //video
            dic.Add("avi", "video");
            dic.Add("mov", "video");
            dic.Add("mpg", "video");
            dic.Add("mp4", "video");
            dic.Add("3gp", "video");
            dic.Add("divx", "video");
            dic.Add("rm", "video");
            dic.Add("rmvb", "video");
            dic.Add("asf", "video");
            dic.Add("wmv", "video");
            dic.Add("vob", "video");
            dic.Add("mkv", "video");
            dic.Add("flv", "video");
            dic.Add("3g2", "video");
            dic.Add("asx", "video");
            dic.Add("mpeg", "video");
            dic.Add("m3u8", "video");
            dic.Add("ts", "video");
            dic.Add("webm", "video");

            //exe
            dic.Add("exe", "exe");

            //压缩包类型

            //zip
            dic.Add("rar", "zip");
            dic.Add("zip", "zip");
            dic.Add("zipx", "zip");
            dic.Add("7z", "zip");
            dic.Add("cab", "zip");
            dic.Add("arj", "zip");
            dic.Add("jar", "zip");
            dic.Add("lzh", "zip");
            dic.Add("bin", "zip");
            dic.Add("deb", "zip");
            dic.Add("gz", "zip");
            dic.Add("rpm", "zip");
            dic.Add("sit", "zip");
            dic.Add("sitx", "zip");
            dic.Add("tar", "zip");

            //cad
            dic.Add("cad", "cad");
            dic.Add("dxf", "cad");
            dic.Add("dwg", "cad");
            dic.Add("dwt", "cad");
            dic.Add("dws", "cad");

            //dw
            dic.Add("dw", "dw");
            //fl
            dic.Add("fil", "fl");
            //id
            dic.Add("id", "id");
            //ae
            dic.Add("ae", "ae");

            //3d
            dic.Add("3d", "3d");
            dic.Add("prt", "3d");
            dic.Add("asm", "3d");
            dic.Add("stp", "3d");
            dic.Add("step", "3d");
            dic.Add("obj", "3d");
            dic.Add("igs", "3d");
            dic.Add("part", "3d");

            //svg
            dic.Add("svg", "svg");
            dic.Add("cdr", "svg");

            //其他类型
            //other
            dic.Add("pages", "other");
            dic.Add("log", "other");
            dic.Add("msg", "other");
            dic.Add("xps", "other");
            dic.Add("chm", "other");
            dic.Add("pdg", "other");
            dic.Add("key", "other");
            // Some extensions such as "dat" and "vcf" are listed here with the "other" icon, while
            // HasValidExtension rejects file names that contain them.
            dic.Add("dat", "other");
            dic.Add("efx", "other");
            dic.Add("sdf", "other");
            dic.Add("vcf", "other");
            dic.Add("wks", "other");
            dic.Add("munbers", "other");
            dic.Add("3dm", "other");
            dic.Add("max", "other");

            //系统类型
            //应用程序：
            dic.Add("com", "other");
            dic.Add("bat", "other");
            dic.Add("scr", "other");
            dic.Add("lib", "other");
            dic.Add("app", "other");
            dic.Add("cgi", "other");
            dic.Add("gadget", "other");
            dic.Add("vb", "other");
            dic.Add("wsf", "other");
            //数据库
            dic.Add("accdb", "other");
            dic.Add("db", "other");
            dic.Add("dbf", "other");
            dic.Add("mdb", "other");
            dic.Add("pdb", "other");
            dic.Add("sql", "other");
            //系统文件
            //系统设置
            dic.Add("cpl", "setting");
            dic.Add("cur", "setting");
            dic.Add("dll", "setting");
            dic.Add("dmp", "setting");
            dic.Add("drv", "setting");
            dic.Add("lnk", "setting");
            dic.Add("sys", "setting");
            dic.Add("cfg", "setting");
            dic.Add("ini", "setting");
            dic.Add("keychain", "setting");
            dic.Add("prf", "setting");

            //程序源代码库
            dic.Add("c", "cpp");
            dic.Add("class", "cpp");
            dic.Add("cpp", "cpp");
            dic.Add("cs", "cpp");
            dic.Add("dtd", "cpp");
            dic.Add("fla", "cpp");
            dic.Add("java", "cpp");
            dic.Add("m", "cpp");
            dic.Add("pl", "cpp");
            dic.Add("py", "cpp");

            //网页相关
            dic.Add("html", "html");
            dic.Add("htm", "html");
            dic.Add("xhtml", "html");
            dic.Add("php", "html");
            dic.Add("css", "html");
            dic.Add("js", "html");
            dic.Add("xml", "html");
            dic.Add("asp", "html");
            dic.Add("cer", "html");
            dic.Add("rss", "html");
            //字库
            dic.Add("ttf", "font");
            dic.Add("fnt", "font");
            dic.Add("otf", "font");
            dic.Add("fon", "font");
            //光盘映像文件/
            dic.Add("dmg", "iso");
            dic.Add("toast", "iso");
            dic.Add("vcd", "iso");
            dic.Add("iso", "iso");
            //WPS Office文件
            dic.Add("dps", "dps");
            dic.Add("et", "et");
            dic.Add("wps", "wps");
            dic.Add("mpp", "mpp");
            // Both Visio-style extensions map to the icon base name "viso" as written, so the icon
            // file it produces is "viso_50.jpg".
            dic.Add("vsd", "viso");
            dic.Add("vsdx", "viso");
        }
    }
}
