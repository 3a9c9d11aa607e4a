/*
 * Builds one shared Factory on first use, and its constructor scans the plug-in folder to fill
 * AllMaths. Execute takes a call string such as "Scale(2, {a,b})". GetMethodName and
 * GetMethodParameter remove spaces and split it into a name and argument text, and GetParameters
 * breaks that text into items. The IMath registered under the name then gets those items, the
 * buffer and the brand. Unknown or empty names return the buffer instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ICSharpCode.Core;
using System.IO;
using System.Reflection;

namespace Zenrolor.Maths
{
    /// <summary>
    /// Loads every IMath plug-in found under Data\DeviceConfig\Zenrolor.Maths next to this
    /// assembly, keyed by its Name.
    /// </summary>
    public class Factory
    {
        private static Factory _instance;
        private static readonly object _lock = new object();
        public static Factory Instance
        {
            get
            {
                // The lock keeps two threads on first access from each building a Factory.
                lock(_lock)
                {
                    // If the constructor throws, _instance stays null, so the next access tries
                    // the whole load again.
                    if(_instance == null)
                    {
                        // Plug-in loading runs inside the lock, so other first callers wait until
                        // every DLL has been scanned.
                        _instance = new Factory();
                    }
                }
                return _instance;
            }
        }

        private Factory()
        {
            AllMaths = new Dictionary<string, IMath>();
            GetMaths();
        }

        public Dictionary<string, IMath> AllMaths { get; set; }

        /// <summary>
        /// Returns the text before the first "(" once spaces are removed, so "Scale (2, 3)" gives
        /// "Scale". Text with no "(" is all name. Text starting with "(" comes back whole, because
        /// the test needs an index above zero.
        /// </summary>
        public string GetMethodName(string method)
        {
            var res = method.Replace(" ", "");
            if (res.IndexOf("(") > 0)
            {
                return res.Substring(0, res.IndexOf("("));
            }
            return res;
        }
        /// <summary>
        /// Returns what lies between the first "(" and the last ")" after spaces are removed, so
        /// "Scale(2,(3))" gives "2,(3)". No "(" gives an empty string, and a missing ")" keeps the
        /// rest.
        /// </summary>
        public string GetMethodParameter(string method)
        {
            var res = method.Replace(" ","");
            if (res.IndexOf("(") >= 0)
            {
                res = res.Substring(res.IndexOf("(") + 1);
            }
            else
            {
                return string.Empty;
            }
            if (res.LastIndexOf(")") >= 0)
            {
                return res.Substring(0, res.LastIndexOf(")"));
            }
            return res;

        }
        /// <summary>
        /// Splits at top-level commas but keeps a group opened by {, [, ( or &lt; as one item,
        /// brackets included. A group ends at its first closing bracket, so nesting is not tracked.
        /// For "{a,b},3" the group gives "{a,b}" and leaves ",3". The leading comma gives an empty
        /// item, which is skipped, and then "3" is the last item. Empty input gives an empty array.
        /// </summary>
        public string[] GetParameters(string parameters)
        {
            List<string> final = new List<string>();
            var temp = parameters;
            while (true)
            {
                var val = string.Empty;
                var before = temp;
                if (temp.StartsWith("{"))
                {
                    val = temp.Substring(0, temp.IndexOf("}") + 1).Trim();
                    temp = temp.Substring(temp.IndexOf("}") + 1).Trim();
                }
                else if (temp.StartsWith("["))
                {
                    val = temp.Substring(0, temp.IndexOf("]") + 1).Trim();
                    temp = temp.Substring(temp.IndexOf("]") + 1).Trim();
                }
                else if (temp.StartsWith("("))
                {
                    val = temp.Substring(0, temp.IndexOf(")") + 1).Trim();
                    temp = temp.Substring(temp.IndexOf(")") + 1).Trim();
                }
                else if (temp.StartsWith("<"))
                {
                    val = temp.Substring(0, temp.IndexOf(">") + 1).Trim();
                    temp = temp.Substring(temp.IndexOf(">") + 1).Trim();
                }
                else if (temp.IndexOf(",") >= 0)
                {
                    val = temp.Substring(0, temp.IndexOf(",")).Trim();
                    temp = temp.Substring(temp.IndexOf(",") + 1).Trim();
                }
                else
                {
                    // No comma is left, so this is the last item; a stray ")" is dropped from it.
                    val = temp.Replace(")", "").Replace(",", "");
                    temp = string.Empty;
                }
                // An unclosed group such as "{a,b" leaves temp unchanged. This step takes the rest
                // as one value so the loop still ends.
                if (val.Length == 0 && temp == before)
                {
                    val = temp.Trim();
                    temp = string.Empty;
                }
                // An empty item with text still left, as after a group, just goes round again.
                if (string.IsNullOrWhiteSpace(temp) && string.IsNullOrWhiteSpace(val))
                {
                    break;
                }
                if (!string.IsNullOrWhiteSpace(val))
                {
                    final.Add(val);
                }
            }
            return final.ToArray();
        }
        public object Execute(string method, object[] buff, string equipBrand)
        {
            var name = GetMethodName(method);
            if (string.IsNullOrWhiteSpace(name))
            {
                //如果没有方法名，则直接原样返回该参数
                if (buff.Length == 1)
                {
                    return buff[0];
                }
                return buff;
            }
            var parms = GetMethodParameter(method);
            IMath m = null;
            AllMaths.TryGetValue(name, out m);
            if (m != null)
            {
                return m.Execute(GetParameters(parms),buff, equipBrand);
            }
            else
            {
                // The dictionary's default comparer makes lookup case-sensitive. An unregistered
                // name is not an error.
                if (buff.Length > 0)
                {
                    if (buff.Length == 1)
                    {
                        return buff[0];
                    }
                    return buff;
                }//如果没找到方法，则直接原样返回该参数
               
             
            }
            return null;
        }

        /// <summary>
        /// Only files whose extension is .dll, in any case, are read. Each concrete, non-generic
        /// IMath type is built with its parameterless constructor and stored under its Name. A Name
        /// already present makes Add throw, which ends this file's scan.
        /// </summary>
        private void GetMaths(FileInfo fi)
        {
            if(fi.Extension.ToLower() != ".dll")
            {
                return;
            }

            var assembly = Assembly.LoadFile(fi.FullName);
            if(assembly == null)
            {
                return;
            }
            var types = assembly.GetTypes();
            foreach(var tp in types)
            {
                var inter = tp.GetInterface(typeof(IMath).FullName);
                if(inter != null && !tp.IsAbstract && !tp.ContainsGenericParameters)
                {
                    var m = Activator.CreateInstance(tp) as IMath;
                    AllMaths.Add(m.Name, m);
                }
            }
        }
        private void GetMaths()
        {
            string currentPath = this.GetType().Assembly.Location;
            
            var mathdir = new DirectoryInfo(Path.Combine(new FileInfo(currentPath).DirectoryName, "Data", "DeviceConfig", "Zenrolor.Maths"));
            // GetFiles lists only the top level. It is outside the try, so a missing folder makes
            // the constructor, and thus Instance, throw.
            var fis = mathdir.GetFiles();
            foreach(var fi in fis)
            {
                // Each file gets its own try, so a DLL that fails to load is logged and the rest
                // still load.
                try
                {
                    GetMaths(fi);
                }catch(Exception ex)
                {
                    LoggingService<Factory>.Error(ex.Message);
                    LoggingService<Factory>.Error(ex.StackTrace);
                }
            }
        }
    }
}
