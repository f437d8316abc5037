/*
 * Runs a borderless dialog that browses a cloud drive's folder tree and either turns chosen items
 * into share-link HTML or hands one chosen path back through FileName. IsMultSelected, set before
 * the form loads, picks the view: the multi-select tree with permission check boxes for links, or
 * the single-select tree with folder buttons for picking a save folder. Expanding a tagged node
 * subscribes the tree-info handler and sends a request, and that handler runs InitNode on the
 * tree's thread through Invoke to replace the node's children. Link requests are counted in
 * SendEventCount, and the form closes itself once every reply has been handled, leaving the HTML
 * in shareLinkList and LastShareLinkHtml. Each server event is subscribed once per request and
 * unsubscribed by the handler that takes the reply.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using System.Threading;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Web.Script.Serialization;
using CommonHelper.Language;
using CommonHelper.Def;
using CommonHelper;
using BralaRa.JsonModel;
using ServerHelper.Enum;
using ServerHelper.Def;

namespace BralaRa.Forms
{
    public partial class EvritraExplorerForm : BaseForm
    {
        /// <summary>
        /// FormWidth and FormHeight are the base size the constructor stores in CommonConfigure as
        /// DPIXBase and DPIYBase, next to the form's actual size.
        /// </summary>
        const int FormWidth = 516;               //窗体宽度
        const int FormHeight = 322;              //窗体高度

        /// <summary>
        /// Text of every placeholder child. It is looked up once, when the type is first used, and
        /// shared by all instances rather than per form.
        /// </summary>
        public static string LoadingStr = LanguageManager.GetString(LD_STRING_TABLE.IDS_LOADING);
        #region 字段
        /// <summary>
        /// Number of share-link requests sent by OKButton_Click whose replies have not yet been
        /// handled. Each send adds one and each accepted reply subtracts one; the reply that brings
        /// it back to zero closes the form.
        /// </summary>
        private int SendEventCount = 0;

        /// <summary>
        /// Stays null until Logger is first read.
        /// </summary>
        private ILogger logger = null;
        
        /// <summary>
        /// Filled on first read of LDServer; every request and event subscription in this form goes
        /// through that property.
        /// </summary>
        private ServerHelper.Def.ILDServerApi _LDServer = null;

        /// <summary>
        /// Built once by InitImageList and shared by both trees; its keys are the icon file names,
        /// which nodes use as ImageKey and SelectedImageKey.
        /// </summary>
        private ImageList imageList1;

        /// <summary>
        /// HTML of the most recently handled share-link reply; shareLinkList holds every one of
        /// them.
        /// </summary>
        public string LastShareLinkHtml;

        /// <summary>
        /// Child found by InitNode whose text equals newCreateFolderName; it is selected and
        /// focused, then set back to null in the same call.
        /// </summary>
        private TreeNode newFolderNode;

        /// <summary>
        /// Static, so the value stays between dialogs. Empty means the multi-select OK creates
        /// share links; any other value makes it return a chosen path instead. The value is also
        /// passed with each tree request.
        /// </summary>
        public static string FileType = "";

        /// <summary>
        /// Static result of the dialog: the chosen node's path, or empty when the single-select OK
        /// is pressed on a node without a TreeNodeJson tag.
        /// </summary>
        public static string FileName = "";       
        #endregion

        #region 属性
        /// <summary>
        /// 窗体打开状态
        /// </summary>
        public bool IsOpen { get; set; }

        /// <summary>
        /// 选中文件/文件夹类型
        /// </summary>
        public string PathType { get; private set; }

        /// <summary>
        /// 窗体关闭时，保存选中文件的权限
        /// </summary>
        public int AccessMode { get; private set; }       

        /// <summary>
        /// 日志对象
        /// </summary>
        public ILogger Logger
        {
            get
            {
                // Created on first use for the UI layer and named after the runtime type, so a
                // subclass logs under its own type name.
                if (logger == null)
                {
                    logger = LoggerManager.Instance.Create(CommonHelper.Enum.LayerEnum.UI, this.GetType().ToString());
                }
                return logger;
            }
        }

        /// <summary>
        /// Server 接口
        /// </summary>
        public ILDServerApi LDServer
        {
            get
            {
                // Taken from the shared ServerHelper instance on first use, so events raised there
                // reach every handler subscribed through it, which is why each completion handler
                // filters replies by UserState.
                if (_LDServer == null)
                {
                    _LDServer = ServerHelper.LDServerApi.Instance;
                }
                return _LDServer;
            }
        }
        #endregion

        #region 成员
        /// <summary>
        /// 直链显示名称
        /// </summary>
        public string AttachmentDiaplayName = "";
        /// <summary>
        /// 是否多选
        /// </summary>
        public bool IsMultSelected = true;
        /// <summary>
        /// title的文本
        /// </summary>
        public string Title = "";
        /// <summary>
        /// Screen DPI divided by 96, filled in the constructor; it stays 1 when the DPI can't be
        /// read. At 144 DPI the rate is 1.5.
        /// </summary>
        double DPIXRate = 1;
        double DPIYRate = 1;
        /// <summary>
        /// Row height of both trees, scaled by DPIYRate in the constructor: 16 becomes 24 at 144
        /// DPI.
        /// </summary>
        int nItemHeight = 16;
        /// <summary>
        /// Public so the caller can read the HTML of every successful share-link reply after the
        /// dialog closes; Load clears it.
        /// </summary>
        public List<string> shareLinkList = new List<string>(); //缓存生成的直链格式文本
        /// <summary>
        /// Name typed in the new-folder dialog, captured when that dialog closes with OK and empty
        /// otherwise. InitNode compares it with child text to find the new folder.
        /// </summary>
        string newCreateFolderName = "";
        /// <summary>
        /// Set by the multi-select OK to Folder, File or FileAndFolder according to the kinds of
        /// the selected nodes.
        /// </summary>
        public string Content = "";
        /// <summary>
        /// Full path of the node when a label edit starts; sent as the source path of the rename.
        /// </summary>
        string oldFolderName = "";
        /// <summary>
        /// Full path built from the edited label; sent as the target path of the rename.
        /// </summary>
        string newFolderName = "";
        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public EvritraExplorerForm()
        {
            // Set before InitializeComponent so ApplyResources loads the resources for the
            // add-in's language, and so IsEnglish and IsJapan later pick the matching prompt text
            // on this thread.
            System.Threading.Thread.CurrentThread.CurrentUICulture = LanguageManager.GetCultureInfo();

            // While IsOpen is true InitNode hides files that carry no link rights outside the
            // private space; a caller that sets it false sees every unrestricted item.
            IsOpen = true;
            //设置JsonModel页面的大小和分辨率
            CommonConfigure.DPIXBase = FormWidth;
            CommonConfigure.DPIYBase = FormHeight;
            CommonConfigure.DPIX = this.Size.Width;
            CommonConfigure.DPIY = this.Size.Height;

            //解决窗体缩放问题
            try
            {
                // A Graphics for the whole screen, used only to read its DPI; any failure is
                // swallowed and leaves both rates at 1.
                using (Graphics gra = Graphics.FromHwnd(IntPtr.Zero))
                {
                    DPIXRate = gra.DpiX / 96;
                    DPIYRate = gra.DpiY / 96;
                }
            }
            catch (Exception ex)
            {
            }

            // Scaled here but applied only after InitializeComponent, which creates both trees and
            // sets their ItemHeight to 16.
            nItemHeight = Convert.ToInt32(nItemHeight * DPIYRate);            
            

            InitializeComponent();

            this.MultiExplorerTreeView.ItemHeight = nItemHeight;
            this.ExplorerTreeView.ItemHeight = nItemHeight;

            // Runs after InitializeComponent because it assigns the list to both trees, which must
            // exist by then.
            InitImageList();
        }

        #region 初始化ImageList
        private void InitImageList()
        {
            // A second call returns at once, so the images are loaded only once per form.
            if (imageList1 != null)
            {
                return;
            }

            // The image size follows the DPI rates too: 14 pixels becomes 21 at 144 DPI.
            imageList1 = new ImageList();
            imageList1.TransparentColor = System.Drawing.Color.Transparent;
            //解决窗体缩放问题
            imageList1.ImageSize = new Size(Convert.ToInt32(14 * DPIXRate), Convert.ToInt32(14 * DPIYRate));
            this.ExplorerTreeView.ImageList = imageList1;
            this.MultiExplorerTreeView.ImageList = imageList1;

            // Icons are read from the Assets folder beside the application; logo16.png sits there
            // and the rest under Assets\icon.
            string strPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Assets");
            // Key of the root and space nodes' icon.
            AddToImageList(strPath, "logo16.png");

            strPath = System.IO.Path.Combine(strPath, "icon");
            // Key of every placeholder child shown while a folder's contents are being fetched.
            AddToImageList(strPath, "loading_50.png");

            AddToImageList(strPath, "3d_50.jpg");
            AddToImageList(strPath, "ae_50.jpg");
            AddToImageList(strPath, "ai_50.jpg");
            AddToImageList(strPath, "apk_50.jpg");
            AddToImageList(strPath, "cad_50.jpg");
            AddToImageList(strPath, "cpp_50.jpg");
            AddToImageList(strPath, "dw_50.jpg");
            AddToImageList(strPath, "excel_50.jpg");
            AddToImageList(strPath, "exe_50.jpg");

            // Key used by InitNode and by the share-link HTML for plain folders.
            AddToImageList(strPath, "file_50.jpg");

            AddToImageList(strPath, "fl_50.jpg");
            AddToImageList(strPath, "font_50.jpg");
            AddToImageList(strPath, "html_50.jpg");
            AddToImageList(strPath, "id_50.jpg");
            AddToImageList(strPath, "iso_50.jpg");
            AddToImageList(strPath, "lock_50.jpg");
            AddToImageList(strPath, "music_50.jpg");
            AddToImageList(strPath, "other_50.jpg");

            AddToImageList(strPath, "pdf_50.jpg");
            AddToImageList(strPath, "pic_50.jpg");
            AddToImageList(strPath, "ppt_50.jpg");
            AddToImageList(strPath, "ps_50.jpg");
            AddToImageList(strPath, "setting_50.jpg");

            // Shared and team folders get these two keys in InitNode in place of the plain folder
            // icon.
            AddToImageList(strPath, "share_folder_50.jpg");

            AddToImageList(strPath, "svg_50.jpg");
            AddToImageList(strPath, "team_folder_50.jpg");
            AddToImageList(strPath, "text_50.jpg");
            AddToImageList(strPath, "video_50.jpg");

            AddToImageList(strPath, "word_50.jpg");
            AddToImageList(strPath, "zip_50.jpg");

            AddToImageList(strPath, "et_50.jpg");
            AddToImageList(strPath, "dps_50.jpg");

            AddToImageList(strPath, "viso_50.jpg");
            AddToImageList(strPath, "wps_50.jpg");
            AddToImageList(strPath, "mpp_50.jpg");
        }

        private void AddToImageList(string strPath,string strKey)
        {
            // The file name doubles as the image key; a missing file is skipped, so that key is
            // simply absent from the list.
            string file = System.IO.Path.Combine(strPath, strKey);
            if (File.Exists(file))
            {
                // The list keeps a copy, so the file and the bitmap read from it are released.
                using (Bitmap bitmap = new Bitmap(file))
                {
                    imageList1.Images.Add(strKey, new Bitmap(bitmap));
                }
            }
        }

        #endregion
        #endregion

        #region 事件处理器
        /// <summary>
        /// 页面Load事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EvritraExplorerForm_Load(object sender, EventArgs e)
        {
            // Builds the tree for the chosen view: a root without a tag, a public-space node and,
            // for some users, a private-space node, each space carrying a placeholder child so it
            // can be expanded and fetched on demand.
            try
            {
                Logger.Debugs("EvritraExplorerForm_Load Begin...");

                #region IsMultSelected==true时,界面显示为附件插入界面; IsMultSelected==false时,界面显示为文件保存界面
                //缓存生成的直链格式文本
                shareLinkList.Clear();

                //初始化文件夹结构
                TreeNode rootnode = new TreeNode();//根节点
                rootnode.Text = LanguageManager.GetString(LD_STRING_TABLE.IDS_ROOT_PATH);//根节点
                rootnode.ImageKey = "logo16.png";
                rootnode.SelectedImageKey = "logo16.png";
                // The root has no tag, so expanding it sends no request and selecting it leaves
                // the buttons disabled; its children are added here instead.
                rootnode.Tag = null;

                // Multi-select is the link-insert view; otherwise the single tree is used to pick
                // a save folder, with a button to create folders.
                if (IsMultSelected == true)
                {
                    this.CreateFolderButton.Visible = false;
                    this.DeleteFolderButton.Visible = false;
                    this.MultiExplorerTreeView.Visible = true;
                    this.ExplorerTreeView.Visible = false;
                    MultiExplorerTreeView.Nodes.Add(rootnode);
                }
                else
                {
                    this.CreateFolderButton.Visible = true;
                    this.DeleteFolderButton.Visible = false;
                    this.MultiExplorerTreeView.Visible = false;
                    this.ExplorerTreeView.Visible = true;
                    ExplorerTreeView.Nodes.Add(rootnode);
                }

                // The permission label and boxes show only when the create-folder button is
                // hidden, which is the multi-select view.
                this.labelAuth.Visible = this.cbUploadLink.Visible = this.cbDownlaodLink.Visible = this.cbPreviewLink.Visible = !CreateFolderButton.Visible;
                // The boxes stay disabled until MultiExplorerTreeView_AfterSelect finds rights for
                // the selection.
                this.cbUploadLink.Enabled = this.cbDownlaodLink.Enabled = this.cbPreviewLink.Enabled = false;

                TreeNode publicnode = new TreeNode();//公共空间节点
                publicnode.Text = LanguageManager.GetString(LD_STRING_TABLE.IDS_PUBLIC_SPACE); //"企业公共空间";
                publicnode.ImageKey = "logo16.png";
                publicnode.SelectedImageKey = "logo16.png";
                TreeNodeJson publicjson = new TreeNodeJson();
                // Path_type and Paths travel with each tree request; "/" is the top of the space.
                // Access_mode is not set for the public space, so it keeps its default.
                publicjson.Path_type = "ent";
                publicjson.Paths = "/";
                publicnode.Tag = publicjson;
                TreeNode publicnodeAddLoading = new TreeNode();
                publicnodeAddLoading.Text = LoadingStr;
                publicnodeAddLoading.ImageKey = "loading_50.png";
                publicnodeAddLoading.SelectedImageKey = "loading_50.png";
                publicnodeAddLoading.Tag = null;
                // Placeholder with a null tag; InitNode removes such children before adding the
                // fetched ones.
                publicnode.Nodes.Add(publicnodeAddLoading);

                TreeNode privatenode = new TreeNode();//个人空间节点
                privatenode.Text = LanguageManager.GetString(LD_STRING_TABLE.IDS_PRIVATE_SPACE);// "个人空间";
                privatenode.ImageKey = "logo16.png";
                privatenode.SelectedImageKey = "logo16.png"; 
                TreeNodeJson privatejson = new TreeNodeJson();
                privatejson.Path_type = "self";
                privatejson.Paths = "/";
                // Fixed access mode given to the private-space node, so its rights are known
                // before any request.
                privatejson.Access_mode = 2047;
                privatenode.Tag = privatejson;
                TreeNode privatenodeAddLoading = new TreeNode();
                privatenodeAddLoading.Text = LoadingStr;
                privatenodeAddLoading.ImageKey = "loading_50.png";
                privatenodeAddLoading.SelectedImageKey = "loading_50.png";
                privatenodeAddLoading.Tag = null;
                privatenode.Nodes.Add(privatenodeAddLoading);


                rootnode.Nodes.Add(publicnode);
                // The private space is added only for users whose role is not admin, compared
                // without case, and then only when the server functions are unknown or report a
                // personal space. With no current user the role check passes.
                if (ThisAddIn.CurrentUserJson == null || string.Compare(ThisAddIn.CurrentUserJson.Role, "admin", true) != 0)
                {
                    if (ThisAddIn.CurrentServerFunsJson == null || ThisAddIn.CurrentServerFunsJson.IsExistPersonalSpace)
                    {
                        rootnode.Nodes.Add(privatenode);
                    }
                }

                //展开根节点
                if (IsMultSelected == true)
                {
                    // Expanding the root shows the space nodes without a request, since the root
                    // has no tag.
                    this.MultiExplorerTreeView.Nodes[0].Expand();
                }
                else
                {
                    this.ExplorerTreeView.Nodes[0].Expand();
                }

                //初始化标题
                TitleLB.Text = Title;

                // Warning shown only in the multi-select view for accounts not yet authenticated;
                // the language checks read the UI culture set in the constructor.
                if (!ThisAddIn.IsAccountAuthenticated && IsMultSelected)
                {
                    this.labelPrompt.ForeColor = Color.Red;
                    if (IsJapan())
                    {
                        labelPrompt.Text = "あなたの企業はまだ実名認証を完成していない、あなたが作成したクラウドの添付ファイル、受信者はスクリーンアカウントにログインした後に利用する必要がある";
                    }
                    else if (IsEnglish())
                    {
                        labelPrompt.Text = "Your enterprise has not completed the real-name authentication, you created the cloud attachment, the receiver must be available after login network disk account";
                    }
                    else
                    {
                        labelPrompt.Text = "您的企业尚未完成实名认证，您创建的云附件，接收者须在登录网盘账户后可用";
                    }
                }

                #endregion

                Logger.Debugs("EvritraExplorerForm_Load End...");

            }
            catch (Exception ex)
            {
                Logger.Debugs("EvritraExplorerForm_Load Ex...");
                Logger.Debugs(ex);
            }
            finally
            {
            }
        }
        /// <summary>
        /// 窗体关闭
        /// </summary>
        /// <param name="dialogresult"></param>
        public delegate void CloseDelegate(DialogResult dialogresult);
        /// <summary>
        /// Sets the dialog result and closes. The share-link handler calls it through Invoke with
        /// CloseDelegate, so the close happens on the form's own thread.
        /// </summary>
        private void CloseFun(DialogResult dialogresult)
        {
            try
            {
                Logger.Debugs("CloseFun Begin...");

                // DialogResult is set before Close so the caller of ShowDialog sees this value.
                this.DialogResult = dialogresult;
                this.Close();

                Logger.Debugs("CloseFun End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("CloseFun Ex...");
                Logger.Debugs(ex);
            }
            finally
            {
            }
        }

        /// <summary>
        /// 树节点展开
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ExplorerTreeView_BeforeExpand(object sender, System.Windows.Forms.TreeViewCancelEventArgs e)
        {
            // Runs on every expand of a tagged node, re-expands included, so a folder's contents
            // are fetched afresh each time. The tree-info handler is subscribed before the send
            // and unsubscribes itself once it takes a reply.
            try
            {
                Logger.Debugs("ExplorerTreeView_BeforeExpand Begin...");

                // Untagged nodes, such as the root and the placeholders, send nothing.
                if (e.Node.Tag != null)
                {
                    // One subscription per expand; LDServer_BeginGetTreeInfoCompleteEvent removes
                    // one per reply it takes.
                    LDServer.BeginGetTreeInfoCompleteEvent += LDServer_BeginGetTreeInfoCompleteEvent;

                    TreeNodeJson treenodejson = e.Node.Tag as TreeNodeJson;
                    string path = "";
                    // Falls back to an empty path when Paths is empty, giving the request path
                    // "databox".
                    if (treenodejson != null && !string.IsNullOrEmpty(treenodejson.Paths))
                    {
                        path = treenodejson.Paths;
                    }
                    else
                    {
                        path = "";
                    }
                    // Compared against the localized display text, not a tag value.
                    if (e.Node.Text == LanguageManager.GetString(LD_STRING_TABLE.IDS_STARRED_MOUDE))//"标星模块"
                    {
                        LDServer.SendGetFavoriteTreeInfo(e.Node, PageCode.ThisAddIn);
                    }
                    else
                    {
                        // The request path prefixes "databox": "/" becomes "databox/" and "/docs"
                        // becomes "databox/docs". The expanding node is passed along and comes
                        // back as the second item of the reply's AppData.
                        LDServer.SendGetTreeInfo(e.Node, "databox" + path, FileType, PageCode.ThisAddIn, treenodejson.Path_type); //通知服务器端，取树上每一节点的权限
                    }
                }

                Logger.Debugs("ExplorerTreeView_BeforeExpand End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("ExplorerTreeView_BeforeExpand Ex...");
                Logger.Debugs(ex);
            }
            finally
            {
            }
        }


        /// <summary>
        /// Signature used with Invoke so InitNode runs on the tree's thread.
        /// </summary>
        public delegate void InitnodeDelegate(TreeNode parentnode, TreeJson treejson);
        /// <summary>
        /// Replaces the children of parentnode with the items in a tree reply. It runs on the
        /// tree view's thread through Invoke from the tree-info handler.
        /// </summary>
        private void InitNode(TreeNode parentnode, TreeJson treejson)
        {
            // Removes placeholder children first, so a reply without Content leaves only earlier
            // loaded children; otherwise every child is rebuilt from the reply.
            try
            {
                Logger.Debugs("InitNode Begin...");

                //保存历史状态
                List<string> oldstr = new List<string>();
                List<string> newstr = new List<string>();
                // Walks backwards so RemoveAt does not shift children still to be visited.
                for (int nIndex = parentnode.Nodes.Count - 1; nIndex > -1; nIndex--)
                {
                    TreeNode subnode = parentnode.Nodes[nIndex];
                    // Null-tag children are the placeholders added in Load and by earlier InitNode
                    // calls.
                    if (subnode.Tag == null)
                    {
                        parentnode.Nodes.RemoveAt(nIndex);
                    }
                    else
                    {
                        oldstr.Add((subnode.Tag as TreeNodeJson).Paths);
                    }
                }
                oldstr.Reverse();

                // With no Content the rebuild is skipped: placeholders are gone, old tagged
                // children stay, and the node is not expanded here.
                if (treejson.Content != null)
                {
                    for (int index = 0; index < treejson.Content.Count; index++)
                    {
                        newstr.Add(treejson.Content[index].Paths);
                    }

                    List<string> bodystr = oldstr.Concat(newstr.Where(n => !oldstr.Contains(n))).ToList();

                    // All children are dropped and rebuilt, so a reload keeps only what the reply
                    // lists.
                    parentnode.Nodes.Clear();//清空树节点 

                    //循环添加树节点
                    foreach (TreeNodeJson item in treejson.Content)
                    {
                        // Items with any access restriction are left out of the tree.
                        if (item.Access_restriction == 0)//帐户停用状态下，所有操作不可用
                        {
                            // An item is kept when it is in the private space, when IsOpen is
                            // false, when it is a folder, or when its access mode allows a
                            // download or upload link. A file elsewhere without either link right
                            // never appears.
                            if ((item.Path_type == "self") || !IsOpen || item.Is_dir || CLDPrivilege.CanCreateDownloadLink((LD_PRIVILEGE)item.Access_mode) || CLDPrivilege.CanCreateUploadLink((LD_PRIVILEGE)item.Access_mode))
                            {
                                TreeNode childnode = new TreeNode();
                                // Text is the last path segment: "/docs/a.txt" gives "a.txt".
                                string[] pathParts = item.Paths.Split('/');
                                childnode.Text = pathParts.Last();
                                // Name holds the full path and Tag the whole item, which later
                                // handlers read for paths and rights.
                                childnode.Name = item.Paths;
                                childnode.Tag = item;
                                //文件夹项
                                if (item.Is_dir)
                                {
                                    // The team check runs second, so a folder that is both shared
                                    // and a team folder gets the team icon; one with neither gets
                                    // the plain icon.
                                    bool isPlainFolder = true;
                                    //共享文件 
                                    if (item.Is_shared)
                                    {
                                        childnode.ImageKey = "share_folder_50.jpg";
                                        childnode.SelectedImageKey = "share_folder_50.jpg";
                                        isPlainFolder = false;
                                    }
                                    if (item.Team_id != null)
                                    {
                                        childnode.ImageKey = "team_folder_50.jpg";
                                        childnode.SelectedImageKey = "team_folder_50.jpg";
                                        isPlainFolder = false;
                                    }
                                    if (isPlainFolder)
                                    {
                                        childnode.ImageKey = "file_50.jpg";
                                        childnode.SelectedImageKey = "file_50.jpg";
                                    }
                                    // Every folder gets a placeholder child so the tree draws an
                                    // expand glyph; expanding it triggers the fetch in
                                    // ExplorerTreeView_BeforeExpand.
                                    TreeNode loadingnode = new TreeNode();
                                    loadingnode.Text = LoadingStr;
                                    loadingnode.Tag = null;
                                    if (item.Is_dir)
                                    {
                                        loadingnode.ImageKey = "loading_50.png";
                                        loadingnode.SelectedImageKey = "loading_50.png";
                                    }
                                    childnode.Nodes.Add(loadingnode);
                                }
                                else//文件项
                                {
                                    //添加图标
                                    string originalExtension = item.Paths.Substring(item.Paths.LastIndexOf(".") + 1);
                                    // The extension is the text after the last dot: "a.txt" gives
                                    // "txt". A path with no dot yields the whole path, because
                                    // LastIndexOf returns -1 and the substring starts at 0.
                                    string strimagekey = CommonConfigure.GetFolderIcon(originalExtension);

                                    childnode.ImageKey = strimagekey;
                                    childnode.SelectedImageKey = strimagekey;
                                }
                                parentnode.Nodes.Add(childnode);

                                //新创建了文件夹
                                if ((newCreateFolderName.Equals(childnode.Text)) && newCreateFolderName != "")
                                {
                                    newFolderNode = childnode;
                                }
                            }
                        }
                    }

                    // Only the last matching child is kept, so if several items share the typed
                    // name, the last one in the reply is selected.
                    if (newFolderNode != null)
                    {
                        // The name is cleared only when the parent is already expanded.
                        if (parentnode.IsExpanded) newCreateFolderName = "";
                        newFolderNode.TreeView.SelectedNode = newFolderNode;
                        newFolderNode.TreeView.Focus();
                    }
                    // The name is reset once used, so the new folder is selected only once. While the parent is
                    // closed it is kept: opening the parent to show the selection loads it again, and that load
                    // selects the folder anew.
                    newFolderNode = null;

                    // Expands the parent after the rebuild so the new children show.
                    parentnode.Expand();//展开树节点
                }

                Logger.Debugs("InitNode End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("InitNode Ex...");
                Logger.Debugs(ex);
            }
            finally
            {
            }
        }
        /// <summary>
        /// 获取树节点结构完成事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LDServer_BeginGetTreeInfoCompleteEvent(object sender, AsyncEventWithDataArgs<ErrorCode> e)
        {
            // Turns a tree-info reply into child nodes. Each expand adds one subscription; the
            // first subscription to see a reply sets Handle so the others skip it, then removes
            // one subscription, keeping their number in step with pending requests.
            try
            {
                Logger.Debugs("LDServer_BeginGetTreeInfoCompleteEvent Begin : 接收GetTreeInfoComplete");

                // Handle marks a reply as taken; when several subscriptions see the same reply,
                // only the first acts on it.
                if (e.Handle)
                {
                    Logger.Debugs("LDServer_BeginGetTreeInfoCompleteEvent End : GetTreeInfoComplete事件已经处理过");
                    return;
                }
                // Replies for other pages return before the subscription is removed, so it stays
                // for this page's reply.
                if ((PageCode)e.UserState != PageCode.ThisAddIn)
                {
                    return;
                }

                // Records the time of the last server contact in shared configuration.
                CommonConfigure.BefortLoginDateTime = DateTime.Now;

                // Set before unsubscribing so later subscriptions in the same raise skip this
                // reply.
                e.Handle = true;
                Logger.Debugs("LDServer_BeginGetTreeInfoCompleteEvent Run : 删除GetTreeInfoComplete");
                // Removes one subscription; those added by other expands remain for their replies.
                LDServer.BeginGetTreeInfoCompleteEvent -= LDServer_BeginGetTreeInfoCompleteEvent;

                // A failed reply leaves the node as it was, placeholder included.
                if (e.Data == ErrorCode.Success)
                {
                    // AppData holds the JSON text first and the expanded TreeNode second.
                    object[] appData = e.AppData as object[];
                    string json = Convert.ToString(appData[0]);
                    TreeNode oldtreenode = appData[1] as TreeNode;

                    Logger.Debugs("LDServer_BeginGetTreeInfoCompleteEvent Run : 当前用户不为空，示例云盘的账号登录成功，设置登录标记为false，设置Ribbon的等待按钮和保存上传按钮可以使用，更新当前用户的最后登录时间到数据库中");
                    JavaScriptSerializer jss = null;
                    TreeJson treejson = null;
                    try
                    {
                        Logger.Debugs("LDServer_BeginGetTreeInfoCompleteEvent Json Before : " + json);
                        jss = new JavaScriptSerializer();
                        // Renames the reply's "path" and "size" keys to "paths" and "sizes" so
                        // they fill the model's Paths and Sizes members. The plain text replace
                        // acts anywhere in the JSON, string values included.
                        json = json.Replace("\"path\":", "\"paths\":");
                        json = json.Replace("\"size\":", "\"sizes\":");
                        Logger.Debugs("LDServer_BeginGetTreeInfoCompleteEvent Json After : " + json);
                        // On a parse failure the exception is logged and treejson stays null.
                        treejson = jss.Deserialize<TreeJson>(json);
                    }
                    catch (Exception ex)
                    {
                        Logger.Debugs("LDServer_BeginGetTreeInfoCompleteEvent Json Ex...");
                        Logger.Debugs(ex);
                    }

                    // Invoke blocks this thread until InitNode has run on the tree's thread.
                    InitnodeDelegate initnodedelegate = new InitnodeDelegate(InitNode);
                    // The tree whose thread runs InitNode follows the view; both trees are
                    // children of this form and share its thread.
                    if (this.IsMultSelected == true)
                    {
                        MultiExplorerTreeView.Invoke(initnodedelegate, new object[] { oldtreenode, treejson });
                    }
                    else
                    {
                        ExplorerTreeView.Invoke(initnodedelegate, new object[] { oldtreenode, treejson });
                    }
                }
                else
                {
                    //没有操作
                    Logger.Debugs("LDServer_BeginGetTreeInfoCompleteEvent Run : 当前用户不为空，示例云盘的账号登录失败，设置登录标记为false，设置Ribbon的等待按钮和保存上传按钮不能用");
                }

                Logger.Debugs("LDServer_BeginGetTreeInfoCompleteEvent End : 接收GetTreeInfoComplete");
            }
            catch (Exception ex)
            {
                Logger.Debugs("LDServer_BeginGetTreeInfoCompleteEvent Ex...");
                Logger.Debugs(ex);
            }
            finally
            {
            }
        }
    
        /// <summary>
        /// 确定按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OKButton_Click(object sender, System.EventArgs e)
        {
            // In the multi-select view it either sends one share-link request per selected node
            // (FileType empty) or returns the first node with enough rights (FileType set). In the
            // single-select view it returns the selected folder as the save target when that
            // folder allows upload and folder creation.
            try
            {
                Logger.DebugsNetSelect("OKButton_Click Begin...");

                if (this.IsMultSelected == true)
                {
                    Logger.DebugsNetSelect("IsMultSelected == true Begin...");
                    Logger.DebugsNetSelect("this.MultiExplorerTreeView.SelectedNodes.Count == " + this.MultiExplorerTreeView.SelectedNodes.Count);

                    // Only tagged nodes are counted; untagged ones count as neither kind.
                    int nFile = 0;
                    int nFolder = 0;
                    foreach(object item in this.MultiExplorerTreeView.SelectedNodes)
                    {
                        TreeNode selectednode = item as TreeNode;
                        if (selectednode != null && selectednode.Tag != null)
                        {
                            TreeNodeJson treenodejson = selectednode.Tag as TreeNodeJson;
                            if (treenodejson.Is_dir)
                            {
                                nFolder++;
                            }
                            else
                            {
                                nFile++;
                            }
                        }
                    }

                    // Folder when every selected node is a folder, File when every one is a file,
                    // otherwise FileAndFolder. With no selection both counts are 0, giving Folder.
                    if (nFolder == this.MultiExplorerTreeView.SelectedNodes.Count)
                    {
                        Logger.DebugsNetSelect("IsMultSelected == true Run...  Content = Contents.Folder;");
                        Content = Contents.Folder;
                    }
                    else if (nFile == this.MultiExplorerTreeView.SelectedNodes.Count)
                    {
                        Content =  Contents.File;
                        Logger.DebugsNetSelect("IsMultSelected == true Run...  Content = Contents.File");
                    }
                    else
                    {
                        Content = Contents.FileAndFolder ;
                        Logger.DebugsNetSelect("IsMultSelected == true Run...  Content = Contents.FileAndFolder");
                    }

                    // Permission letters in fixed order: download gives "r", upload "w", preview
                    // "p", so download plus preview gives "rp". The share-link handler reads this
                    // string back from the reply.
                    string permission = string.Empty;
                    if (this.cbDownlaodLink.Checked)
                    {
                        permission += "r";
                    }
                    if (this.cbUploadLink.Checked)
                    {
                        permission += "w";
                    }
                    if (this.cbPreviewLink.Checked)
                    {
                        permission += "p";
                    }

                    // Second pass over the same selection, now sending requests or choosing a
                    // node.
                    foreach(object item in this.MultiExplorerTreeView.SelectedNodes)
                    {
                        Logger.DebugsNetSelect("IsMultSelected == true Run...  var item in this.MultiExplorerTreeView.SelectedNodes");

                        TreeNode selectednode = item as TreeNode;
                        if (selectednode != null && selectednode.Tag != null)
                        {
                            Logger.DebugsNetSelect("IsMultSelected == true Run...  selectednode != null && selectednode.Tag != null");
                            TreeNodeJson node = selectednode.Tag as TreeNodeJson;
                            // An empty FileType means link mode: each valid node gets its own link
                            // request.
                            if (FileType == "")
                            {
                                // Restricted items are reported and skipped; the other selected
                                // nodes still send.
                                if (node.Access_restriction != 0)
                                {
                                    MessageBox.Show(string.Format("“{0}”" + LanguageManager.GetString(LD_STRING_TABLE.IDS_ACCESS_RESTRICTION_HINT), node.Paths));
                                }
                                else
                                {
                                    // OK stays disabled while requests are out; the share-link
                                    // handler re-enables it.
                                    this.OKButton.Enabled = false;

                                    Logger.DebugsNetSelect("IsMultSelected == true Run...  FileType == null");
                                    // One subscription per request; the share-link handler removes
                                    // one per reply it takes.
                                    LDServer.BeginGetShareLinkCompleteEvent += LDServer_BeginGetShareLinkCompleteEvent;
                                    // Link expiry comes from the current user's validity setting.
                                    DateTime dt = CommonConfigure.ToValidDateTime(ThisAddIn.CurrentUserModel.ValidTimeInt);
                                    // Incremented before the send, so a reply that comes back
                                    // quickly still finds the count above zero.
                                    SendEventCount++;
                                    if (node.Is_dir)//如果是文件夹，直接获取目录路径
                                    {
                                        Logger.DebugsNetSelect("IsMultSelected == true Run...  Send 获取文件夹的直链");
                                        // For a folder its own path is sent as both paths; the
                                        // flag after the permission asks for anonymous links when
                                        // the account is not authenticated, and the node is passed
                                        // along to return in AppData.
                                        LDServer.SendGetShareInfo(node.Paths, node.Paths, node.Neid, node.Is_dir, PageCode.ThisAddIn, dt, node.Path_type, permission, !ThisAddIn.IsAccountAuthenticated, node);
                                    }
                                    else//如果是文件，须获取父文件夹的路径
                                    {
                                        Logger.DebugsNetSelect("IsMultSelected == true Run...  Send 获取文件的直链");
                                        // For a file the parent folder's path is sent.
                                        TreeNode parentnode = selectednode.Parent;
                                        TreeNodeJson treenodejson = null;
                                        if (parentnode != null && parentnode.Tag != null)
                                        {
                                            treenodejson = parentnode.Tag as TreeNodeJson;
                                        }

                                        // An untagged or missing parent gives an empty folder
                                        // path.
                                        string fatherpath = treenodejson == null ? "" : treenodejson.Paths;
                                        LDServer.SendGetShareInfo(fatherpath, node.Paths, node.Neid, node.Is_dir, PageCode.ThisAddIn, dt, node.Path_type, permission, !ThisAddIn.IsAccountAuthenticated, node);
                                    }
                                }
                            }
                            else
                            {
                                Logger.DebugsNetSelect("IsMultSelected == true Run...  FileType != null");
                                // Save mode needs upload, download, create-folder and
                                // create-download-link rights on the node. The first node that
                                // passes sets the results and closes the form.
                                if (CLDPrivilege.CanUpload((LD_PRIVILEGE)node.Access_mode) && CLDPrivilege.CanDownload((LD_PRIVILEGE)node.Access_mode) && CLDPrivilege.CanCreateFolder((LD_PRIVILEGE)node.Access_mode) && CLDPrivilege.CanCreateDownloadLink((LD_PRIVILEGE)node.Access_mode))
                                {
                                    Logger.DebugsNetSelect("IsMultSelected == true Run...  Send 将本地附件保存到网盘");
                                    // DialogResult is set before Close so ShowDialog returns OK
                                    // with FileName, PathType and AccessMode filled.
                                    this.DialogResult = System.Windows.Forms.DialogResult.OK;
                                    FileName = node.Paths;
                                    PathType = node.Path_type;//保存选中的文件
                                    AccessMode = node.Access_mode ;//保存权限
                                    Close();
                                }
                                else
                                {
                                    // The message names only the last path segment: "/docs/a"
                                    // shows "a".
                                    MessageBox.Show("“" + node.Paths.Remove(0, node.Paths.LastIndexOf('/') + 1) + "”" + LanguageManager.GetString(LD_STRING_TABLE.IDS_NET_HINT));
                                }

                            }
                        }
                    }
                }
                else
                {
                    // In the single-select view an untagged selection, such as the root, returns
                    // OK with an empty FileName.
                    TreeNodeJson node = this.ExplorerTreeView.SelectedNode.Tag as TreeNodeJson;
                    if (node == null)
                    {
                        this.DialogResult = System.Windows.Forms.DialogResult.OK;
                        FileName = "";
                        Close();
                    }
                    else if (CLDPrivilege.CanUpload((LD_PRIVILEGE)node.Access_mode) && CLDPrivilege.CanCreateFolder((LD_PRIVILEGE)node.Access_mode))//必须勾选upload权限和createfolder权限
                    {
                        this.DialogResult = System.Windows.Forms.DialogResult.OK;
                        FileName = node.Paths;
                        PathType = node.Path_type;//保存选中的文件
                        AccessMode = node.Access_mode;//保存权限
                        Close();
                    }
                    else
                    {
                        // Shown when the folder lacks upload or create-folder rights;
                        // ExplorerTreeView_AfterSelect checks only upload, so OK can be enabled
                        // and still end here.
                        MessageBox.Show("“" + node.Paths.Remove(0, node.Paths.LastIndexOf('/') + 1) + "”" + LanguageManager.GetString(LD_STRING_TABLE.IDS_NET_HINT));
                    }

                }

                Logger.DebugsNetSelect("OKButton_Click End...");
            }
            catch (Exception ex)
            {
                Logger.DebugsNetSelect("OKButton_Click Ex...");
                Logger.Debugs(ex);
            }
            finally
            {
            }
        }

        /// <summary>
        /// Used with Invoke so the button is re-enabled on the form's thread.
        /// </summary>
        private delegate void dEnableOkButton();
        private void EnableOkButton()
        {
            this.OKButton.Enabled = true;
        }

        /// <summary>
        /// 获取直链完成事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LDServer_BeginGetShareLinkCompleteEvent(object sender, AsyncEventWithDataArgs<ErrorCode> e)
        {
            // Turns one share-link reply into an HTML table row and closes the form once every
            // request has been answered.
            try
            {
                //重新启用发送请求时置灰的OKButton
                dEnableOkButton eok = new dEnableOkButton(EnableOkButton);
                // Runs before the Handle check, so every subscription that sees a reply re-enables
                // OK, including the ones that then skip it.
                this.Invoke(eok);

                Logger.Debugs("LDServer_BeginGetShareLinkCompleteEvent Begin...");

                if (e.Handle)
                {
                    Logger.Debugs("LDServer_BeginGetShareLinkCompleteEvent End : GetShareLinkComplete事件已经处理过");
                    return;
                }
                // Replies for other pages leave the count and the subscription untouched.
                if ((PageCode)e.UserState != PageCode.ThisAddIn)
                {
                    return;
                }

                CommonConfigure.BefortLoginDateTime = DateTime.Now;

                e.Handle = true;
                Logger.Debugs("LDServer_BeginGetShareLinkCompleteEvent Run : 删除GetShareLinkComplete");
                // Removes one subscription; those for still pending requests remain.
                LDServer.BeginGetShareLinkCompleteEvent -= LDServer_BeginGetShareLinkCompleteEvent;

                // Counted down only for replies this handler accepts.
                SendEventCount--;
                object[] appData = e.AppData as object[];
                // AppData items: 0 the link JSON, 1 the account URL, 2 the node sent with the
                // request, 3 the preview tip, 4 the permission string. On failure item 1 is the
                // message shown.
                TreeNodeJson node = appData[2] as TreeNodeJson;
                if (e.Data == ErrorCode.Success)
                {
                    try
                    {
                        string result = appData[0].ToString();
                        string aurl = appData[1].ToString();
                        string strTips = appData[3].ToString();
                        string permission = appData[4].ToString();
                        string lowerPermission = permission.ToLower();

                        #region 
                        JavaScriptSerializer jss = new JavaScriptSerializer();
                        // The url of this reply is used for previews, folder views and anonymous
                        // downloads.
                        MelbeNex.Model.ShareLinkJson shareLink = jss.Deserialize<MelbeNex.Model.ShareLinkJson>(result);

                        #region 生成直链文本
                        LanguageManager.GetString(LD_STRING_TABLE.IDS_PREVIEW);
                        //链接失效时间
                        if (shareLink.Expiration != "-1")
                        {
                            string d = shareLink.Expiration.Remove(10);
                        }

                        // Folders show no size; files show node.Sizes as given.
                        string strSize = "";
                        if (node.Is_dir)//显示文件大小，文件夹为空
                        {
                            strSize = "";
                        }
                        else
                        {
                            strSize = node.Sizes;
                        }

                        // Icon key from the extension after the last dot, with folders forced to
                        // the plain folder icon below.
                        string originalExtension = node.Paths.Substring(node.Paths.LastIndexOf(".") + 1);
                        string strimagekeys = CommonConfigure.GetFolderIcon_16(originalExtension);
                        if (node.Is_dir)
                        {
                            strimagekeys = "file_50.jpg";
                        }
                        // Display name is the last path segment.
                        string strName = node.Paths.Remove(0, node.Paths.LastIndexOf('/') + 1);
                        // Folders and files use different table templates from CommonConfigure.
                        string strTable = node.Is_dir ? CommonConfigure.NewShareTableFolder : CommonConfigure.NewShareTable;

                        string strPre = "";
                        // No preview cell when the tip is empty, the item is a folder, or the
                        // permission has no 'p' in any case.
                        if (strTips == "" || node.Is_dir || lowerPermission.IndexOf('p') < 0) //无预览地址
                        {
                            strPre = CommonConfigure.PreviewNone;
                        }
                        else
                        {
                            strPre = string.Format(CommonConfigure.Preview, shareLink.url,CommonConfigure.PreviewPic);
                        }

                        bool isDown = false; //下载的url为历史问题遗留
                        string strDown = "";
                        // A download or view cell is added unless the permission is exactly "p",
                        // ignoring case, on a file. So "rp" and "w" get a cell, while "p" alone on
                        // a file gets DownloadNone.
                        if (string.Compare(permission, "p", true) != 0 || node.Is_dir) //有下载地址
                        {
                            isDown = true;

                            if (node.Is_dir)
                            {
                                strDown = string.Format(CommonConfigure.ViewHtml, shareLink.url, CommonConfigure.ViewPic);//查看
                            }
                            else//下载
                            {
                                // Authenticated accounts link the account URL; otherwise the
                                // anonymous share URL is used.
                                if (ThisAddIn.IsAccountAuthenticated)
                                {
                                    strDown = string.Format(CommonConfigure.Download, aurl, CommonConfigure.DownloadPic);
                                }
                                else //由针对账户添加直链变为直接添加匿名用户的直链
                                {
                                    strDown = string.Format(CommonConfigure.Download, shareLink.url, CommonConfigure.DownloadPic);
                                }
                            }
                        }
                        else
                        {
                            strDown = CommonConfigure.DownloadNone;
                        }


                        // Fills the template: 0 the main link (account URL when a download cell
                        // exists and the account is authenticated, else the share URL), 1 the icon
                        // path, 2 the name shortened to ShareListMaxChar, 3 the size, 4 and 5 the
                        // side images, 6 the preview cell, 7 the download cell.
                        string shareLinkLableHtml = string.Format(strTable
                            , (isDown && ThisAddIn.IsAccountAuthenticated) ? aurl : shareLink.url //解决“查看网盘”问题
                            , CommonConfigure.CenterPic + @"\" + strimagekeys
                            , CommonConfigure.GetSpitChinessString(strName, CommonConfigure.ShareListMaxChar)
                            , strSize
                            , CommonConfigure.LeftPic
                            , CommonConfigure.RightPic
                            , strPre
                            , strDown);

                        LastShareLinkHtml = shareLinkLableHtml;
                        // Rows are appended in the order replies are handled, which need not match
                        // the selection order.
                        shareLinkList.Add(shareLinkLableHtml);

                        // Set on every successful reply, so after several it holds the name from
                        // the last one handled.
                        AttachmentDiaplayName = node.Paths.Remove(0, node.Paths.LastIndexOf('/') + 1);
                        #endregion
                        #endregion
                        
                        // The reply that brings the count to zero closes with OK, whatever earlier
                        // replies returned.
                        if (SendEventCount == 0)
                        {
                            CloseDelegate close = new CloseDelegate(CloseFun);
                            this.Invoke(close, DialogResult.OK);
                        }

                    }
                    catch (Exception ex)
                    {
                        this.Logger.Debugs(ex);
                    }
                }
                else
                {
                    //当情况与通用文件夹（这里是检索服务）的查看网盘情况一样时，说明直链超过限制不能继续申请，由异步形成用户体验的差异修改为提示文件夹超过直链申请次数业务功能
                    MessageBox.Show(appData[1] as string, CommonConfigure.EvritraStr);

                    // A failed reply that brings the count to zero closes with Cancel, even if
                    // earlier replies added rows.
                    if (SendEventCount == 0)
                    {
                        CloseDelegate close = new CloseDelegate(CloseFun);
                        this.Invoke(close, DialogResult.Cancel);
                    }
                }

                Logger.Debugs("LDServer_BeginGetShareLinkCompleteEvent End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("LDServer_BeginGetShareLinkCompleteEvent Ex...");
                Logger.Debugs(ex);
            }
            finally
            {
            }
        }


        /// <summary>
        /// 取消按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CancleButton_Click(object sender, System.EventArgs e)
        {
            try
            {
                Logger.Debugs("CancleButton_Click Begin...");

                // Cancel is set before Close so ShowDialog returns it and the caller ignores any
                // partial results.
                this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                Close();

                Logger.Debugs("CancleButton_Click End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("CancleButton_Click Ex...");
                Logger.Debugs(ex);
            }
            finally
            {
            }
        }
        /// <summary>
        /// 创建文件夹按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CreateFolderButton_Click(object sender, EventArgs e)
        {
            try
            {
                Logger.Debugs("CreateFolderButton_Click Begin...");

                // Opens the new-folder dialog for the selected folder and, on OK, refetches that
                // folder so InitNode can show and select the new child.
                string paths = "";
                TreeNodeJson node = this.ExplorerTreeView.SelectedNode.Tag as TreeNodeJson;
                if (node == null)
                {
                    // The dialog path has a leading slash: "/docs" becomes "/databox/docs", and a
                    // node without a tag gives "/databox".
                    paths = "/databox";
                }
                else
                {
                    paths = "/databox" + node.Paths;
                }
                // The dialog gets the selected space's path type and the full "/databox" path of
                // the parent folder.
                var dlg = new NewFolderForm();
                dlg.PathType = node.Path_type;
                dlg.InitNewFolderForm(paths);
                // The name is captured when the dialog closes with a created folder, before
                // ShowDialog returns. InitNode uses it to select the matching child after the reload.
                dlg.FormClosing += (a, b) =>
                {
                    newCreateFolderName = dlg.DialogResult == System.Windows.Forms.DialogResult.OK ? dlg.NewFolderNameTB.Text : "";
                };
                // Modal: this click waits here until the dialog closes, and the FormClosing
                // handler above has already stored the name by then.
                DialogResult dr = dlg.ShowDialog();
                if (dr == System.Windows.Forms.DialogResult.OK)
                {                    

                    // Same subscribe-then-send pattern as an expand; the reply goes through
                    // InitNode for the selected node.
                    LDServer.BeginGetTreeInfoCompleteEvent += LDServer_BeginGetTreeInfoCompleteEvent;
                    string path = "";
                    if (node == null)
                    {
                        path = "";
                    }
                    else
                    {
                        path = node.Paths;
                    }
                    // The tree request path has no leading slash, as in
                    // ExplorerTreeView_BeforeExpand.
                    LDServer.SendGetTreeInfo(this.ExplorerTreeView.SelectedNode, "databox" + path, FileType, PageCode.ThisAddIn, node.Path_type);
                }
                // A dialog shown modally is not disposed by closing it.
                dlg.Dispose();

                Logger.Debugs("CreateFolderButton_Click End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("CreateFolderButton_Click Ex...");
                Logger.Debugs(ex);
            }
            finally
            {
            }
        }
        /// <summary>
        /// 创建文件夹完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LDServer_BeginGetCreateFolderCompleteEvent(object sender, AsyncEventWithDataArgs<ErrorCode> e)
        {
            // Marks a create-folder reply for this page as handled, stamps the contact time and
            // removes its own subscription; the reply data is not read.
            try
            {
                Logger.Debugs("LDServer_BeginGetCreateFolderCompleteEvent Begin...");

                if (e.Handle)
                {
                    Logger.Debugs("LDServer_BeginGetCreateFolderCompleteEvent End...");
                    return;
                }
                if ((PageCode)e.UserState != PageCode.ThisAddIn)
                {
                    return;
                }

                CommonConfigure.BefortLoginDateTime = DateTime.Now;

                e.Handle = true;
                Logger.Debugs("LDServer_BeginGetCreateFolderCompleteEvent End...");
                LDServer.BeginGetCreateFolderCompleteEvent -= LDServer_BeginGetCreateFolderCompleteEvent;

                Logger.Debugs("LDServer_BeginGetCreateFolderCompleteEvent End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("LDServer_BeginGetCreateFolderCompleteEvent Ex...");
                Logger.Debugs(ex);
            }
            finally
            {
            }
        }


        /// <summary>
        /// 删除文件夹
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DeleteFolderButton_Click(object sender, EventArgs e)
        {
            // Asks for confirmation, sends the delete and removes the node from the tree right
            // away, without waiting for the reply.
            try
            {
                Logger.Debugs("DeleteFolderButton_Click Begin...");

                string path = "";
                // Nothing happens without a selection or when the selected node has no
                // TreeNodeJson tag.
                if (this.ExplorerTreeView.SelectedNode != null)
                {
                    TreeNodeJson tnode = this.ExplorerTreeView.SelectedNode.Tag as TreeNodeJson;
                    if (tnode != null)
                    {
                        // OKCancel confirmation; any answer but OK leaves everything unchanged.
                        DialogResult dr = MessageBox.Show(LanguageManager.GetString(LD_STRING_TABLE.IDS_HINT_DEL_FOLDER), CommonConfigure.EvritraStr, MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
                        if (dr == System.Windows.Forms.DialogResult.OK)
                        {
                            path += tnode.Paths;

                            LDServer.BeginGetDeleteFolderCompleteEvent += LDServer_BeginGetDeleteFolderCompleteEvent;
                            LDServer.SendDeleteFolder(path, tnode.Path_type, PageCode.ThisAddIn);
                            // The removal is local and immediate; the server reply only reaches
                            // LDServer_BeginGetDeleteFolderCompleteEvent.
                            this.ExplorerTreeView.SelectedNode.Parent.Nodes.Remove(this.ExplorerTreeView.SelectedNode);
                        }
                    }
                }

                Logger.Debugs("DeleteFolderButton_Click End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("DeleteFolderButton_Click Ex...");
                Logger.Debugs(ex);
            }
            finally
            {
            }
        }
      
        /// <summary>
        /// 删除文件夹完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LDServer_BeginGetDeleteFolderCompleteEvent(object sender, AsyncEventWithDataArgs<ErrorCode> e)
        {
            // Marks a delete reply for this page as handled, stamps the contact time and
            // unsubscribes itself; the reply's result is not read.
            try
            {
                Logger.Debugs("LDServer_BeginGetDeleteFolderCompleteEvent Begin...");

                if (e.Handle)
                {
                    Logger.Debugs("LDServer_BeginGetCreateFolderCompleteEvent End...");
                    return;
                }
                if ((PageCode)e.UserState != PageCode.ThisAddIn)
                {
                    return;
                }

                CommonConfigure.BefortLoginDateTime = DateTime.Now;

                e.Handle = true;
                Logger.Debugs("LDServer_BeginGetCreateFolderCompleteEvent End...");
                LDServer.BeginGetDeleteFolderCompleteEvent -= LDServer_BeginGetDeleteFolderCompleteEvent;

                Logger.Debugs("LDServer_BeginGetDeleteFolderCompleteEvent End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("LDServer_BeginGetDeleteFolderCompleteEvent Ex...");
                Logger.Debugs(ex);
            }
            finally
            {
            }
        }
        /// <summary>
        /// 重命名按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ExplorerTreeView_BeforeLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            // Allows in-place renaming only of nodes tagged with TreeNodeJson whose access mode
            // permits rename, and records the old path for AfterLabelEdit.
            try
            {
                Logger.Debugs("ExplorerTreeView_BeforeLabelEdit Begin...");

                // Root and placeholder nodes have no such tag, so their labels cannot be edited.
                if (!(e.Node.Tag is TreeNodeJson))
                {
                    e.CancelEdit = true;
                    return;
                }
                // The rename right comes from the node's access mode. When it is missing, this
                // edit is cancelled and the user is told why.
                if (!CLDPrivilege.CanRename((LD_PRIVILEGE)(e.Node.Tag as TreeNodeJson).Access_mode))
                {
                    e.CancelEdit = true;
                    MessageBox.Show(LanguageManager.GetString(LD_STRING_TABLE.IDS_NET_NO_RENAME));
                    return;
                }

                TreeNodeJson treenodejson = e.Node.Tag as TreeNodeJson;
                if (treenodejson != null)
                {
                    // Kept in a field because AfterLabelEdit needs the path from before the edit.
                    oldFolderName = treenodejson.Paths;
                }

                Logger.Debugs("ExplorerTreeView_BeforeLabelEdit End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("ExplorerTreeView_BeforeLabelEdit Ex...");
                Logger.Debugs(ex);
            }
            finally
            {
            }
        }
        /// <summary>
        /// Builds the new path by swapping the last segment and sends the rename; the tag's Paths
        /// changes before the server answers.
        /// </summary>
        private void ExplorerTreeView_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            try
            {
                Logger.Debugs("ExplorerTreeView_AfterLabelEdit Begin...");

                TreeNodeJson treeNodeJson = e.Node.Tag as TreeNodeJson;
                if (treeNodeJson != null)
                {
                    // e.Label is null when the edit is cancelled, and an unchanged name sends
                    // nothing.
                    if (e.Label == null || e.Node.Text == e.Label)
                    {
                        return;
                    }
                    // Keeps everything up to the last slash: "/docs/old" with label "new" gives
                    // "/docs/new".
                    treeNodeJson.Paths = treeNodeJson.Paths.Substring(0, treeNodeJson.Paths.LastIndexOf('/') + 1) + e.Label;
                    newFolderName = treeNodeJson.Paths;

                    // The rename travels with the edited node's path type under this page's code.
                    LDServer.BeginGetRenameFloderCompleteEvent += LDServer_BeginGetRenameFloderCompleteEvent;
                    LDServer.SendRenameFolder(oldFolderName, newFolderName,treeNodeJson.Path_type, PageCode.ThisAddIn);
                }

                Logger.Debugs("ExplorerTreeView_AfterLabelEdit End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("ExplorerTreeView_AfterLabelEdit Ex...");
                Logger.Debugs(ex);
            }
            finally
            {
            }
        }
        /// <summary>
        /// 文件夹重命名完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LDServer_BeginGetRenameFloderCompleteEvent(object sender, AsyncEventWithDataArgs<ErrorCode> e)
        {
            // Same pattern as the other completion handlers: marks the reply handled, stamps the
            // time and unsubscribes; the result is not read.
            try
            {
                Logger.Debugs("LDServer_BeginGetRenameFloderCompleteEvent Begin...");

                if (e.Handle)
                {
                    Logger.Debugs("LDServer_BeginGetRenameFloderCompleteEvent End...");
                    return;
                }
                if ((PageCode)e.UserState != PageCode.ThisAddIn)
                {
                    return;
                }

                CommonConfigure.BefortLoginDateTime = DateTime.Now;

                e.Handle = true;
                Logger.Debugs("LDServer_BeginGetRenameCompleteEvent End...");
                LDServer.BeginGetRenameFloderCompleteEvent -= LDServer_BeginGetRenameFloderCompleteEvent;

                Logger.Debugs("LDServer_BeginGetRenameFloderCompleteEvent End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("LDServer_BeginGetRenameFloderCompleteEvent Ex...");
                Logger.Debugs(ex);
            }
            finally
            {
            }
        }

        /// <summary>
        /// Only logs; selection logic lives in the AfterSelect handlers.
        /// </summary>
        private void MultiExplorerTreeView_NodeMouseClick(object sender, System.Windows.Forms.TreeNodeMouseClickEventArgs e)
        {
            try
            {
                Logger.Debugs("MultiExplorerTreeView_NodeMouseClick Begin...");

                Logger.Debugs("MultiExplorerTreeView_NodeMouseClick End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("MultiExplorerTreeView_NodeMouseClick Ex...");
                Logger.Debugs(ex);
            }
            finally
            {
            }
        }

        /// <summary>
        /// Wired to both trees' AfterExpand and does nothing; loading happens in BeforeExpand.
        /// </summary>
        private void MultiExplorerTreeView_AfterExpand(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {

        }

        

        private void MultiExplorerTreeView_AfterCheck(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            
        }

      
        /// <summary>
        /// Closes without setting DialogResult; when the form is shown with ShowDialog this returns
        /// Cancel.
        /// </summary>
        private void FormCloseButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        //使窗体可拖拽
        [DllImport("user32.dll")]
        public static extern bool ReleaseCapture();
        [DllImport("user32.dll")]
        public static extern bool SendMessage(IntPtr hwnd, int wMsg, int wParam, int lParam);
        /// <summary>
        /// A left-button press on the form's own surface releases the capture and sends the message
        /// below so the borderless form can be dragged; presses on child controls go to those
        /// controls instead.
        /// </summary>
        private void EvritraExplorerForm_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                ReleaseCapture();
                SendMessage(this.Handle, 0x0112, 0xF012, 0);
            }
        }

        #region 修改UI 关闭
        /// <summary>
        /// Close button images follow the mouse: pressed here, hover on enter, normal on leave and
        /// release.
        /// </summary>
        private void FormCloseButton_MouseDown(object sender, MouseEventArgs e)
        {
            (sender as Button).BackColor = Color.Transparent;
            (sender as Button).BackgroundImage = global::BralaRa.Properties.Resources.SettingClose_Press;
        }

        private void FormCloseButton_MouseEnter(object sender, EventArgs e)
        {
            (sender as Button).BackColor = Color.Transparent;
            (sender as Button).BackgroundImage = global::BralaRa.Properties.Resources.SettingClose_Hover;
        }

        private void FormCloseButton_MouseLeave(object sender, EventArgs e)
        {
            (sender as Button).BackColor = Color.Transparent;
            (sender as Button).BackgroundImage = global::BralaRa.Properties.Resources.SettingClose_Normal;
        }

        private void FormCloseButton_MouseUp(object sender, MouseEventArgs e)
        {
            (sender as Button).BackColor = Color.Transparent;
            (sender as Button).BackgroundImage = global::BralaRa.Properties.Resources.SettingClose_Normal;
        }

        #endregion

        #region 修改UI 按钮
        /// <summary>
        /// Shared by OK and Cancel: swaps to the disabled image when the button is disabled, for
        /// example while share-link requests are out.
        /// </summary>
        private void OKButton_EnabledChanged(object sender, EventArgs e)
        {
            if ((sender as Button).Enabled)
            {
                (sender as Button).BackgroundImage = global::BralaRa.Properties.Resources.BtnBg76_27_Normal;
            }
            else
            {
                (sender as Button).BackgroundImage = global::BralaRa.Properties.Resources.BtnBg76_27_NoEnabled;
            }
        }

        /// <summary>
        /// OK and Cancel share these press, hover and normal images.
        /// </summary>
        private void OKButton_MouseDown(object sender, MouseEventArgs e)
        {
            (sender as Button).BackgroundImage = global::BralaRa.Properties.Resources.BtnBg76_27_Press;
        }

        private void OKButton_MouseEnter(object sender, EventArgs e)
        {
            (sender as Button).BackgroundImage = global::BralaRa.Properties.Resources.BtnBg76_27_Hover;
        }

        private void OKButton_MouseLeave(object sender, EventArgs e)
        {
            (sender as Button).BackgroundImage = global::BralaRa.Properties.Resources.BtnBg76_27_Normal;
        }

        private void OKButton_MouseUp(object sender, MouseEventArgs e)
        {
            (sender as Button).BackgroundImage = global::BralaRa.Properties.Resources.BtnBg76_27_Normal;
        }

        /// <summary>
        /// Shared by the create-folder and delete-folder buttons, with their own image set.
        /// </summary>
        private void CreateFolderButton_EnabledChanged(object sender, EventArgs e)
        {
            if ((sender as Button).Enabled)
            {
                (sender as Button).BackgroundImage = global::BralaRa.Properties.Resources.BtnBg80_24_Normal;
            }
            else
            {
                (sender as Button).BackgroundImage = global::BralaRa.Properties.Resources.BtnBg80_24_NoEnabled;
            }
        }

        private void CreateFolderButton_MouseDown(object sender, MouseEventArgs e)
        {
            (sender as Button).BackgroundImage = global::BralaRa.Properties.Resources.BtnBg80_24_Press;
        }

        private void CreateFolderButton_MouseEnter(object sender, EventArgs e)
        {
            (sender as Button).BackgroundImage = global::BralaRa.Properties.Resources.BtnBg80_24_Hover;
        }

        private void CreateFolderButton_MouseLeave(object sender, EventArgs e)
        {
            (sender as Button).BackgroundImage = global::BralaRa.Properties.Resources.BtnBg80_24_Normal;
        }

        private void CreateFolderButton_MouseUp(object sender, MouseEventArgs e)
        {
            (sender as Button).BackgroundImage = global::BralaRa.Properties.Resources.BtnBg80_24_Normal;
        }
        #endregion

        #region 权限处理
        /// <summary>
        /// 多选情况下的树节点选择事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MultiExplorerTreeView_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            // Recomputes which link kinds the whole selection allows and sets the three check
            // boxes and OK to match. Each flag starts true and is ANDed over every selected node,
            // so one node without a right turns that kind off for all.
            this.labelPrompt.ForeColor = Color.Red;
            Trace.WriteLine(this.MultiExplorerTreeView.SelectedNodes.Count);
            if (this.MultiExplorerTreeView.SelectedNodes.Count > 0)
            {
                // Starting true lets the AND over the nodes only narrow the rights.
                bool isAccessUpload = true;
                bool isAccessDownload = true;
                bool isAccessPreview = true;
                foreach(object item in this.MultiExplorerTreeView.SelectedNodes)
                {
                    TreeNode selectnode = item as TreeNode;
                    // Untagged nodes and nodes whose path is empty or "/", such as the space
                    // nodes, cannot be attached; any one of them disables everything.
                    if(selectnode == null || selectnode.Tag == null || string.IsNullOrEmpty((selectnode.Tag as TreeNodeJson).Paths) ||(selectnode.Tag as TreeNodeJson).Paths=="/")
                    {
                        if(IsJapan())
                        {
                            labelPrompt.Text = "現在のオプションにはクラウドの添付ファイルとして送信できないファイルやフォルダが含まれている";
                        }
                        else if(IsEnglish())
                        {
                            labelPrompt.Text = "The current selection contains files or folders that cannot be sent as cloud attachments";
                        }
                        else
                        {
                            labelPrompt.Text = "当前的选择中包含不能作为云附件发送的文件或文件夹";
                        }

                        // Unchecking can raise cb_CheckedChanged, which reaches the same invalid
                        // node and writes the same message.
                        this.cbDownlaodLink.Checked = this.cbPreviewLink.Checked = this.cbUploadLink.Checked = false;
                        this.cbDownlaodLink.Enabled = this.cbPreviewLink.Enabled = this.cbUploadLink.Enabled = false;
                        this.OKButton.Enabled = false;
                        return;
                    }

                    TreeNodeJson treenodejson = (selectnode.Tag as TreeNodeJson);
                    // Upload needs every node to be a folder with upload and create-upload-link
                    // rights, so any file in the selection rules it out.
                    isAccessUpload = isAccessUpload && treenodejson.Is_dir && CLDPrivilege.CanUpload((LD_PRIVILEGE)treenodejson.Access_mode) && CLDPrivilege.CanCreateUploadLink((LD_PRIVILEGE)treenodejson.Access_mode);
                    isAccessDownload = isAccessDownload && CLDPrivilege.CanDownload((LD_PRIVILEGE)treenodejson.Access_mode) && CLDPrivilege.CanCreateDownloadLink((LD_PRIVILEGE)treenodejson.Access_mode);
                    // Preview needs the preview right plus either link right.
                    isAccessPreview = isAccessPreview && CLDPrivilege.CanPreview((LD_PRIVILEGE)treenodejson.Access_mode) && (CLDPrivilege.CanCreateDownloadLink((LD_PRIVILEGE)treenodejson.Access_mode) || CLDPrivilege.CanCreateUploadLink((LD_PRIVILEGE)treenodejson.Access_mode));

                    // Flags only go from true to false, so once all three are false no later node
                    // can restore them and the handler stops.
                    if(!isAccessUpload && !isAccessDownload &&  !isAccessPreview)
                    {
                        if(IsJapan())
                        {
                            labelPrompt.Text = "現在選択しているファイルやフォルダの権限が不足している";
                        }
                        else if(IsEnglish())
                        {
                            labelPrompt.Text = "The currently selected file or folder has insufficient permissions";
                        }
                        else
                        {
                            labelPrompt.Text = "当前选择的文件或文件夹权限不足";
                        }

                        this.cbDownlaodLink.Checked = this.cbPreviewLink.Checked = this.cbUploadLink.Checked = false;
                        this.cbDownlaodLink.Enabled = this.cbPreviewLink.Enabled = this.cbUploadLink.Enabled = false;
                        this.OKButton.Enabled = false;
                        return;
                    }
                }

            
                // Setting Checked raises cb_CheckedChanged for each box, which rewrites the prompt
                // and OK state; the lines below run afterwards and set the final values.
                this.cbUploadLink.Checked = isAccessUpload;
                this.cbDownlaodLink.Checked = isAccessDownload;
                this.cbPreviewLink.Checked = isAccessPreview;
                
                // Each box is enabled only when its right exists, so the user can untick a kind
                // but not add one the selection lacks.
                this.cbUploadLink.Enabled = isAccessUpload;
                this.cbDownlaodLink.Enabled = isAccessDownload;
                this.cbPreviewLink.Enabled = isAccessPreview;

                // Example: a folder with all rights plus a file with download and download-link
                // rights leaves upload off and download on, so OK is enabled.
                this.OKButton.Enabled = (isAccessUpload || isAccessDownload || isAccessPreview) ? true : false;
                if(IsJapan())
                {
                    labelPrompt.Text = string.Format("{0}個のファイルやフォルダが選択されている", this.MultiExplorerTreeView.SelectedNodes.Count);
                }
                else if(IsEnglish())
                {
                    labelPrompt.Text = string.Format("{0} files or folders have been selected", this.MultiExplorerTreeView.SelectedNodes.Count);
                }
                else
                {
                    labelPrompt.Text = string.Format("已选择 {0} 个文件或文件夹", this.MultiExplorerTreeView.SelectedNodes.Count);
                }

                //文字颜色调整
                this.labelPrompt.ForeColor = Color.Black;
            }
            else
            {
                // Empty selection: all boxes off, OK disabled and a request to choose.
                if (IsJapan())
                {
                    labelPrompt.Text = "クラウドの添付ファイルやフォルダとしてお選びください";
                }
                else if (IsEnglish())
                {
                    labelPrompt.Text = "Please select the file or folder you want as a cloud attachment";
                }
                else
                {
                    labelPrompt.Text = "请选择您要作为云附件的文件或文件夹";
                }

                this.cbDownlaodLink.Checked = this.cbPreviewLink.Checked = this.cbUploadLink.Checked = false;
                this.cbDownlaodLink.Enabled = this.cbPreviewLink.Enabled = this.cbUploadLink.Enabled = false;
                this.OKButton.Enabled = false;
            }
            
        }

        /// <summary>
        /// 权限方案已不需要权限CheckBox。权限始终能用
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ExplorerTreeView_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            //生成错误的情况
            this.labelPrompt.ForeColor = Color.Red;
            // Single-select view: enables OK when the chosen folder allows upload and the
            // create-folder button when it allows folder creation; otherwise the prompt explains
            // why.
            if (this.ExplorerTreeView.SelectedNode == null || this.ExplorerTreeView.SelectedNode.Tag == null)//“个人空间”、“公共空间”是由请求取得tag，故需要前提条件不为空
            {
                if(this.ExplorerTreeView.SelectedNode == null)
                {
                    if(IsJapan())
                    {
                        this.labelPrompt.Text = "アップロードする場所を選択してください";
                    }
                    else if(IsEnglish())
                    {
                        this.labelPrompt.Text = "Please select the upload location";
                    }
                    else
                    {
                        this.labelPrompt.Text = "请选择上传位置";
                    }
                    
                }
                else
                {
                    if(IsJapan())
                    {
                        this.labelPrompt.Text = "現在選択しているフォルダにはアップロード権限がない";
                    }
                    else if(IsEnglish())
                    {
                        this.labelPrompt.Text = "The currently selected folder does not have upload rights";
                    }
                    else
                    {
                        this.labelPrompt.Text = "当前选择的文件夹没有上传权限";
                    }
                }

                // Both buttons are disabled for the root, the placeholders and any other untagged
                // node.
                this.OKButton.Enabled = this.CreateFolderButton.Enabled = false;
                return;
            }

            // A tag that is not a TreeNodeJson is treated like a missing one.
            TreeNodeJson treenodejson = this.ExplorerTreeView.SelectedNode.Tag as TreeNodeJson;
            if (treenodejson == null)
            {
                if (IsJapan())
                {
                    this.labelPrompt.Text = "現在選択しているフォルダにはアップロード権限がない";
                }
                else if (IsEnglish())
                {
                    this.labelPrompt.Text = "The currently selected folder does not have upload rights";
                }
                else
                {
                    this.labelPrompt.Text = "当前选择的文件夹没有上传权限";
                }

                this.OKButton.Enabled = this.CreateFolderButton.Enabled = false;
                return;
            }

            // OK depends only on the upload right here; OKButton_Click also requires the
            // create-folder right.
            this.OKButton.Enabled = CLDPrivilege.CanUpload((LD_PRIVILEGE)treenodejson.Access_mode);

            // Create-folder follows its own right, independent of upload.
            this.CreateFolderButton.Enabled = CLDPrivilege.CanCreateFolder((LD_PRIVILEGE)treenodejson.Access_mode);

            // A usable folder clears the prompt and turns it black.
            if(this.OKButton.Enabled)
            {
                //正常情况
                this.labelPrompt.Text = "";//为了保持页面设计时一致，不要出现无领结构
                this.labelPrompt.ForeColor = Color.Black;
            }
            else
            {
                //异常情况
                if (IsJapan())
                {
                    this.labelPrompt.Text = "現在選択しているフォルダにはアップロード権限がない";
                }
                else if (IsEnglish())
                {
                    this.labelPrompt.Text = "The currently selected folder does not have upload rights";
                }
                else
                {
                    this.labelPrompt.Text = "当前选择的文件夹没有上传权限";
                }
            }
        }
        //首次显示时取消默认选中
        bool isMultiExplorerTreeViewFirstShow_ = true;
        /// <summary>
        /// Cancels only the first selection attempt on the multi-select tree, whatever caused it,
        /// so nothing starts selected; if the user's own first click is that attempt, the click is
        /// dropped.
        /// </summary>
        private void MultiExplorerTreeView_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            // The flag is cleared on the first event, so every later selection goes through.
            if (this.isMultiExplorerTreeViewFirstShow_)
            {
                e.Cancel = true; //首次显示时取消默认选中
                this.isMultiExplorerTreeViewFirstShow_ = false;
            }
        }

        /// <summary>
        /// These checks read CurrentUICulture, which the constructor sets to the add-in's language.
        /// </summary>
        public static bool IsChineseSimple()
        {
            return Thread.CurrentThread.CurrentUICulture.Name == "zh-CN";
        }

        public static bool IsChineseTW()
        {
            return Thread.CurrentThread.CurrentUICulture.Name == "zh-TW";
        }

        public static bool IsEnglish()
        {
            // Exact match on the current UI culture name. For example, "en-GB" is not English here,
            // so the Chinese text is shown.
            return Thread.CurrentThread.CurrentUICulture.Name == "en-US";
        }

        public static bool IsJapan()
        {
            return Thread.CurrentThread.CurrentUICulture.Name == "ja-JP";
        }

        bool isExplorerTreeViewFirstShow_ = true;
        /// <summary>
        /// Same one-time cancel for the single-select tree.
        /// </summary>
        private void ExplorerTreeView_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            if(this.isExplorerTreeViewFirstShow_)
            {
                e.Cancel = true;
                this.isExplorerTreeViewFirstShow_ = false;
            }
        }
        #endregion

        #region 权限处理 槽函数
        /// <summary>
        /// 权限复选框变化时，更新提示文本和确定按钮状态
        /// permission取"rpw"及其组合形式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cb_CheckedChanged(object sender, EventArgs e)
        {
            // Keeps the prompt and OK in step with the permission boxes: any box checked enables
            // OK and shows the selection count; none checked re-validates the selection and, when
            // it is valid, asks for at least one permission with OK disabled.
            if (this.cbDownlaodLink.Checked || this.cbPreviewLink.Checked || this.cbUploadLink.Checked)
            {
                //文字颜色调整
                this.labelPrompt.ForeColor = Color.Black;
                if (IsJapan())
                {
                    this.labelPrompt.Text = string.Format("{0}個のファイルやフォルダが選択されている", this.MultiExplorerTreeView.SelectedNodes.Count);
                }
                else if (IsEnglish())
                {
                    this.labelPrompt.Text = string.Format("{0} files or folders have been selected", this.MultiExplorerTreeView.SelectedNodes.Count);
                }
                else
                {
                    this.labelPrompt.Text = string.Format("已选择 {0} 个文件或文件夹", this.MultiExplorerTreeView.SelectedNodes.Count);
                }
                // Enabled without rechecking the selection, because a box can only be ticked by
                // the user while MultiExplorerTreeView_AfterSelect keeps it enabled.
                this.OKButton.Enabled = true;
            }
            else
            {
                //生成错误的情况
                this.labelPrompt.ForeColor = Color.Red;

                Trace.WriteLine(this.MultiExplorerTreeView.SelectedNodes.Count);
                // Same per-node checks as MultiExplorerTreeView_AfterSelect, used here only to
                // pick the prompt text.
                if (this.MultiExplorerTreeView.SelectedNodes.Count > 0)
                {
                    bool isAccessUpload = true;
                    bool isAccessDownload = true;
                    bool isAccessPreview = true;
                    foreach (object item in this.MultiExplorerTreeView.SelectedNodes)
                    {
                        TreeNode selectnode = item as TreeNode;
                        if (selectnode == null || selectnode.Tag == null || string.IsNullOrEmpty((selectnode.Tag as TreeNodeJson).Paths) || (selectnode.Tag as TreeNodeJson).Paths == "/")
                        {
                            if (IsJapan())
                            {
                                labelPrompt.Text = "現在のオプションにはクラウドの添付ファイルとして送信できないファイルやフォルダが含まれている";
                            }
                            else if (IsEnglish())
                            {
                                labelPrompt.Text = "The current selection contains files or folders that cannot be sent as cloud attachments";
                            }
                            else
                            {
                                labelPrompt.Text = "当前的选择中包含不能作为云附件发送的文件或文件夹";
                            }
                            this.OKButton.Enabled = false;
                            return;
                        }

                        TreeNodeJson treenodejson = (selectnode.Tag as TreeNodeJson);
                        isAccessUpload = isAccessUpload && treenodejson.Is_dir && CLDPrivilege.CanUpload((LD_PRIVILEGE)treenodejson.Access_mode) && CLDPrivilege.CanCreateUploadLink((LD_PRIVILEGE)treenodejson.Access_mode);
                        isAccessDownload = isAccessDownload && CLDPrivilege.CanDownload((LD_PRIVILEGE)treenodejson.Access_mode) && CLDPrivilege.CanCreateDownloadLink((LD_PRIVILEGE)treenodejson.Access_mode);
                        isAccessPreview = isAccessPreview && CLDPrivilege.CanPreview((LD_PRIVILEGE)treenodejson.Access_mode) && (CLDPrivilege.CanCreateDownloadLink((LD_PRIVILEGE)treenodejson.Access_mode) || CLDPrivilege.CanCreateUploadLink((LD_PRIVILEGE)treenodejson.Access_mode));

                        if (!isAccessUpload && !isAccessDownload && !isAccessPreview)
                        {
                            if (IsJapan())
                            {
                                labelPrompt.Text = "現在選択しているファイルやフォルダの権限が不足している";
                            }
                            else if (IsEnglish())
                            {
                                labelPrompt.Text = "The currently selected file or folder has insufficient permissions";
                            }
                            else
                            {
                                labelPrompt.Text = "当前选择的文件或文件夹权限不足";
                            }
                            // The boxes are already clear in this branch; disabling them stops the
                            // user from ticking a kind the selection has no right to.
                            this.cbDownlaodLink.Checked = this.cbPreviewLink.Checked = this.cbUploadLink.Checked = false;
                            this.cbDownlaodLink.Enabled = this.cbPreviewLink.Enabled = this.cbUploadLink.Enabled = false;
                            this.OKButton.Enabled = false;
                            return;
                        }
                    }
                    // The selection is valid but no box is ticked, so OK stays off until one is.
                    this.OKButton.Enabled = false;
                    if (IsJapan())
                    {
                        labelPrompt.Text = "少なくとも1つの権限を選択してください";
                    }
                    else if (IsEnglish())
                    {
                        labelPrompt.Text = "Please select at least one permission";
                    }
                    else
                    {
                        labelPrompt.Text = "请至少选择一种权限";
                    }
                }
                else
                {
                    // Empty selection: OK stays off and the user is asked to choose.
                    if (IsJapan())
                    {
                        labelPrompt.Text = "クラウドの添付ファイルやフォルダとしてお選びください";
                    }
                    else if (IsEnglish())
                    {
                        labelPrompt.Text = "Please select the file or folder you want as a cloud attachment";
                    }
                    else
                    {
                        labelPrompt.Text = "请选择您要作为云附件的文件或文件夹";
                    }
                    this.OKButton.Enabled = false;
                }
            }
        }
        #endregion
        #endregion
    } 
}
