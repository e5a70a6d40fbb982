using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

namespace JalvoTo.Models
{
    /// <summary>
    /// Tooltip texts by id, from the Tooltips.xml shipped next to the executable:
    /// &lt;Tooltips&gt;&lt;Tooltip Id="..."&gt;text&lt;/Tooltip&gt;&lt;/Tooltips&gt;.
    /// </summary>
    public class TooltipsCollection : Dictionary<string, string>
    {
        public void Load()
        {
            foreach (var tooltip in XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Tooltips.xml")).Root.Elements("Tooltip"))
            {
                this[(string)tooltip.Attribute("Id")] = tooltip.Value;
            }
        }
    }
}
