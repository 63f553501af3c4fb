/*
 * Manages small XML configuration files rooted at a Config element. Each group is a child element
 * holding add elements with key and value attributes. An instance is tied to one file in the
 * startup folder and keeps the loaded XmlDocument in memory; static field initializers create
 * shared instances for App.cfg and Product.cfg. Group edits change memory only until SaveConfig
 * runs, while SetKey saves at once. The static GetXmlNode and SetXmlNode work on any path and load
 * the file fresh on each call.
 */
using System.IO;
using System.Windows.Forms;
using System.Xml;


namespace WxMessageSend
{
    public class SIXmlEditor
    {

        /// <summary>
        /// 配置文件管理器实例（文件名 App.cfg）
        /// </summary>
        public static SIXmlEditor App
        {
            get
            {
                  return _appInstance;
            }
        }
        /// <summary>
        /// 产品信息管理器实例（文件名 Product.cfg）
        /// </summary>
        public static SIXmlEditor Product
        {
            get
            {
                    return _productInstance;
            }
        }
        /// <summary>
        /// 构造对象
        /// </summary>
        /// <param name="xmlName"></param>
        public SIXmlEditor(string xmlName)
        {
            // Instance field initializers run before this body, so _xmlDoc already exists when
            // InitXml loads or builds the document.
            _filepath = Application.StartupPath + @"/" + xmlName;
            InitXml();
        }

        #region 字段
        /// <summary>
        /// 配置文件路径
        /// </summary>
        private string _filepath = string.Empty;
        /// <summary>
        /// XML 文件对象
        /// </summary>
        private XmlDocument _xmlDoc = new XmlDocument();
        /// <summary>
        /// XML 文件根节点
        /// </summary>
        private XmlNode _baseNode = null;
        /// <summary>
        /// 当前XML文件指定分组节点
        /// </summary>
        private XmlNode _currentGoupNode = null;
        /// <summary>
        /// 配置管理器实例
        /// </summary>
        private static readonly SIXmlEditor _appInstance = new SIXmlEditor("App.cfg");
        /// <summary>
        /// 产品信息管理器实例
        /// </summary>
        private static readonly SIXmlEditor _productInstance = new SIXmlEditor("Product.cfg");

        #endregion

        #region 方法
        /// <summary>
        /// 初始化XmlDocument对象成员
        /// </summary>
        public void InitXml()
        {
            // A missing file yields an in-memory Config root only; the file is not written until
            // SaveConfig runs.
            if (File.Exists(_filepath))
            {
                _xmlDoc.Load(_filepath);
            }
            else
            {
                XmlNode xn = (XmlElement)_xmlDoc.CreateElement("Config");
                _xmlDoc.AppendChild(xn);
            }
            // _baseNode anchors group creation and removal. It is null when a loaded file's root
            // is not named Config, and the methods that use it then end in their catch blocks and
            // return false.
            _baseNode = _xmlDoc.SelectSingleNode("Config");
        }
        /// <summary>
        /// 保存配置修改
        /// </summary>
        /// <returns></returns>
        public bool SaveConfig()
        {
            try
            {
                // Any write error, such as a locked or read-only file, is reported only as false.
                _xmlDoc.Save(_filepath);
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// 移动到指定分组节点
        /// </summary>
        /// <param name="gourpName">分组节点Key</param>
        private void SetCurGroup(string gourpName)
        {
            //将当前节点定位到指定分组节点
            _currentGoupNode = _xmlDoc.SelectSingleNode("Config/" + gourpName);
            // Creating the group on a miss lets SetKey add a key to a group that does not exist
            // yet. The node is left in _currentGoupNode for the caller to append to.
            if (_currentGoupNode == null)
            {
                _currentGoupNode = _xmlDoc.CreateElement(gourpName);
                _baseNode.AppendChild(_currentGoupNode);
            }
        }
        /// <summary>
        /// 添加节点组
        /// </summary>
        /// <param name="grounpKey"></param>
        /// <returns></returns>
        public bool AddGroupNode(string grounpKey)
        {
            try
            {
                // An existing group is left as is and still counts as success, so calling this
                // twice adds one element. Nothing is saved until SaveConfig.
                XmlNode eled = _xmlDoc.SelectSingleNode("//Config/" + grounpKey);
                if (eled == null)
                {
                    eled = _xmlDoc.CreateElement(grounpKey);
                    _baseNode.AppendChild(eled);
                }
                else
                {//节点名称重复
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// 删除节点组
        /// </summary>
        /// <param name="grounpName">节点组名称</param>
        /// <returns></returns>
        public bool DelGroupNode(string grounpName)
        {
            try
            {
                // The // path matches the first element with this name anywhere in the document.
                // If that element is not a direct child of Config, RemoveChild throws and the
                // method returns false.
                XmlElement eled = (XmlElement)_baseNode.SelectSingleNode("//" + grounpName);
                if (eled != null)
                    _baseNode.RemoveChild(eled);
                return true;
            }
            catch
            { return false; }
        }
        /// <summary>
        /// 全部清空节点组
        /// </summary>
        /// <returns></returns>
        public bool DelAllGroupNode()
        {
            try
            {
                // RemoveAll drops every group and any attributes on Config. The Config element
                // itself stays, so _baseNode remains usable for later adds.
                _baseNode.RemoveAll();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 获取配置项【配置节点/ key属性】
        /// </summary>
        /// <param name="grounp">配置节点</param>
        /// <param name="key">Key属性</param>
        /// <returns></returns>
        public string GetKey(string grounp, string key)
        {
            // A missing key reads as an empty string, the same as a stored empty value.
            return GetKey(grounp, key, string.Empty);
        }
        public static void CreateNode(XmlDocument xmlDoc, XmlNode parentNode, string name, string value)
        {
            // The element is created in xmlDoc and appended to parentNode, so parentNode must
            // belong to that document. The value is stored as text content, not as an attribute.
            XmlNode node = xmlDoc.CreateNode(XmlNodeType.Element, name, null);
            node.InnerText = value;
            parentNode.AppendChild(node);
        }
        /// <summary>
        /// 获取配置项【配置节点/ key属性】
        /// </summary>
        /// <param name="grounp">配置节点</param>
        /// <param name="key">Key属性</param>
        /// <param name="defaultValue">默认值</param>
        /// <returns></returns>
        public string GetKey(string grounp, string key, string defaultValue)
        {
            try
            {
                // Example: GetKey("Sys", "Port", "80") selects Config/Sys/add[@key='Port'] and
                // returns its value attribute. It returns "" if the element lacks that attribute,
                // and "80" if no such element exists. A key containing a single quote makes the
                // XPath invalid, and the caught exception also returns the default.
                XmlElement eled = (XmlElement)_xmlDoc.SelectSingleNode("Config/" + grounp + "/add[@key='" + key + "']");
                if (eled != null)
                    return eled.GetAttribute("value");
                else
                    return defaultValue;
            }
            catch
            {
                return defaultValue;
            }
        }
        /// <summary>
        /// 写入配置键值
        /// </summary>
        /// <param name="grounp">配置节点</param>
        /// <param name="key">Key属性</param>
        /// <param name="keyValue">value</param>
        public bool SetKey(string grounp, string key, string keyValue)
        {
            try
            {
                // An existing add element with this key is updated in place, so keys stay unique
                // within a group as long as only SetKey adds them.
                XmlElement eled = (XmlElement)_xmlDoc.SelectSingleNode("Config/" + grounp + "/add[@key='" + key + "']");
                if (eled != null)
                {
                    //已存在的节点直接赋新值

                    eled.SetAttribute("value", keyValue);
                }
                else
                {
                    //不存节点则创建新节点 
                    eled = _xmlDoc.CreateElement("add");
                    eled.SetAttribute("key", key);
                    eled.SetAttribute("value", keyValue);
                    // The group is located or created only on the insert path, because an existing
                    // element is already attached.
                    SetCurGroup(grounp);
                    _currentGoupNode.AppendChild(eled);

                }
                // SaveConfig's result is not checked, so true means the in-memory change
                // succeeded.
                SaveConfig();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 修改产品配置
        /// </summary>
        /// <param name="path">产品配置文件路径</param>
        /// <param name="grounp">节点</param>
        /// <param name="key">Key属性</param>
        /// <param name="keyValue">key 值</param>
        public static void SetXmlNode(string path, string grounp, string key, string keyValue)
        {
            // There is no catch here, so load errors, invalid XPath and save errors reach the
            // caller. A missing file is created with a fresh Config root.
            XmlDocument Doc = new XmlDocument();
            if (File.Exists(path))
            {
                Doc.Load(path);
            }
            else
            {
                XmlNode x = Doc.CreateElement("Config");
                Doc.AppendChild(x);
            }
            XmlNode baseNode = Doc.SelectSingleNode("Config");
            // The group is looked up relative to Config and created when absent, as SetCurGroup
            // does.
            XmlNode n = baseNode.SelectSingleNode(grounp);
            if (n == null)
            {
                n = Doc.CreateElement(grounp);

                baseNode.AppendChild(n);

            }
            XmlElement eled = (XmlElement)n.SelectSingleNode("add[@key='" + key + "']");
            if (eled != null)
            {
                eled.SetAttribute("value", keyValue);
            }
            else
            {
                eled = Doc.CreateElement("add");
                eled.SetAttribute("key", key);
                eled.SetAttribute("value", keyValue);
                n.AppendChild(eled);
            }
            Doc.Save(path);
        }


        /// <summary>
        /// 获取产品配置项【配置节点/ key属性】
        /// </summary>
        /// <param name="path">配置文件路径</param>
        /// <param name="grounp">配置节点</param>
        /// <param name="key">Key属性</param>
        /// <returns></returns>
        public static string GetXmlNode(string path, string grounp, string key)
        {
            return GetXmlNode(path, grounp, key, string.Empty);
        }

        /// <summary>
        /// 获取产品配置项【配置节点/ key属性】
        /// </summary>
        /// <param name="path">配置文件路径</param>
        /// <param name="grounp">配置节点</param>
        /// <param name="key">Key属性</param>
        /// <param name="defaultValue">指定的默认值</param>
        /// <returns></returns>
        public static string GetXmlNode(string path, string grounp, string key, string defaultValue)
        {
            XmlDocument Doc = new XmlDocument();
            if (File.Exists(path))
            {
                Doc.Load(path);
            }
            else
            {
                // A missing file returns the default without creating anything, while a file that
                // exists but fails to parse throws.
                return defaultValue;
            }
            XmlElement eled = (XmlElement)Doc.SelectSingleNode("Config/" + grounp + "/add[@key='" + key + "']");
            if (eled != null)
            {
                return eled.GetAttribute("value");
            }
            else
            {
                return defaultValue;
            }
        }
        #endregion
    }



}
