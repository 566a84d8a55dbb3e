namespace pellenix.publisher.plugins
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.Xml.Linq;
    using pellenix.publisher.system;
    using System.IO;

    /// <summary>Includes extension methods for null-safe access to object's properies
    /// Usage:
    ///     (obj as XElement).Safe(x=>x.Element("node"));    //null, if (obj as XElement) is null
    ///     page.Safe(p => p.Master.Safe(m => m.Name));      //null, only if page or master is null
    ///     Page.Header.Title = Page.Safe(p => p.Header.Safe(h => h.Title)) ?? String.Empty;
    /// </summary>
    public static class TypeExtensions
    {
        /// <summary>
        /// The class constraint makes default(Y) null, so chained calls stop at the first null.
        /// </summary>
        public static Y Safe<T, Y>(this T el, Func<T, Y> getf) where Y : class
        {
            return el == null ?
                default(Y) :
                getf(el);
        }
    }

    /// <summary>Example of Publishing plugin - sets and store new path and or file name
    /// for publishing. For expample, you can change file name or path to differenciate 
    /// both sources /English and /Spanish, but you still get a 
    /// flat directory structure /A /B /C for posting the data.
    /// </summary>
    public class PreActionChangeDestFileName : IPublishingAction, IActionOptions
    {
        protected XNamespace m_pc = "http://www.pellenix.com/namespaces/pubcore";
        protected List<string> m_parameters = new List<string>();
        protected string m_commandline = String.Empty;

        protected XElement m_options;

        #region IPublishingAction Members

        bool IPublishingAction.IsVisible
        {
            get { return true; }
        }

        string IPublishingAction.Description
        {
            get { return "Set destination file name from parameters"; }
        }

        bool IPublishingAction.ExecutePrePublishing(PublishingJob job)
        {
            bool bRet = false;

            // read the options - get the parameters' list
            ParseOptions(job.XML.Root.Safe(x => x.Element(m_pc + "actions")));

            if (m_parameters != null && 0 < m_parameters.Count)
            {
                // Only the first parameter is used. It is the first non-blank key or element text,
                // so a key on the first option takes priority over its text. A relative path is
                // resolved against the process's current directory; for example, text "out/a.xml"
                // with an empty key becomes the current directory plus "out/a.xml".
                job.Destination = Path.GetFullPath(m_parameters[0]);
                bRet = true;
            }

            return bRet;
        }

        bool IPublishingAction.ExecutePostPublishing(PublishingJob job, ref PublishingResult result)
        {
            // Nothing happens after publishing; this always reports success.
            return true; // success
        }

        #endregion

        #region IActionOptions Members

        string IActionOptions.OptionsHelp
        {
            get
            {
                return "Syntax: destfilename" + Environment.NewLine +
                    "\tdestfilename - Destination file name;";
            }

        }

        XElement IActionOptions.OptionsXML
        {
            get
            {
                // Defaults are built only when no options have been parsed or added yet.
                if (null == m_options)
                {
                    // when no options' source given, set default values
                    // add destination
                    AddParameter("destfilename", "Destination file name", true,
                        "", "", "string"); // description, key, type
                }

                return m_options;
            }
        }

        /// <summary>Only method to add parameters!</summary>
        private bool AddParameter(string uniqName, string displayName, bool required, string description,
            string key, string type, string options = "", string defaultValue = "")
        {
            // The first added option resets the list and command line, so they describe only
            // options added from here on.
            if (null == m_options)
            {
                m_options = new XElement(m_pc + "options");

                m_parameters.Clear();
                m_commandline = String.Empty;
            }

            m_options.Add(new XElement(m_pc + "option",
                    new XAttribute("name", uniqName),
                    new XAttribute("displayName", displayName),
                    new XAttribute("required", required.ToString()),
                    new XAttribute("description", description),
                    new XAttribute("key", key),
                    new XAttribute("type", type),
                    new XAttribute("options", options),
                    new XAttribute("defaultValue", defaultValue)));

            // parameters list
            if (!String.IsNullOrEmpty(key) && !key.Trim().Equals(String.Empty))
            {
                m_parameters.Add(key);
            }
            if (!String.IsNullOrEmpty(defaultValue) && !defaultValue.Trim().Equals(String.Empty))
            {
                m_parameters.Add(defaultValue);
            }

            // command line parameters
            var s = $"{key} {defaultValue}".Trim();
            if (!String.IsNullOrEmpty(m_commandline) &&
                !String.IsNullOrEmpty(s))
            {
                m_commandline += " ";
            }
            m_commandline += s;

            return true;
        }

        /// <summary>Parses action options</summary>
        private bool ParseOptions(XElement xelActions)
        {
            if (null == xelActions)
            {
                return false;
            }

            // find action
            XElement xel = null;
            foreach (var item in xelActions.Elements(m_pc + "extern"))
            {
                // The match is on the fully qualified class name as a literal string, so renaming
                // this class or its namespace stops the options from being found. The first
                // matching extern wins.
                if (item
                    .Safe(x => x.Element(m_pc + "assembly"))
                    .Safe(x => x.Attribute("class"))?.Value.Equals("pellenix.publisher.plugins.PreActionChangeDestFileName") == true)
                {
                    xel = item
                        .Safe(x => x.Element(m_pc + "options"));
                    break;
                }
            }
            if (null == xel)
            {
                return false;
            }

            // found action
            // initialize
            m_options = xel;

            m_parameters.Clear();
            m_commandline = String.Empty;

            // parse
            foreach (var xelOption in m_options.Elements(m_pc + "option"))
            {
                // Every option element is expected to carry a key attribute. Attribute returns
                // null when it is missing, and reading Value then throws.
                if (!String.IsNullOrWhiteSpace(xelOption.Attribute("key").Value))
                {
                    m_parameters.Add(xelOption.Attribute("key").Value);
                }

                // Unlike AddParameter, which reads the defaultValue attribute, this reads the
                // option's element text as its value.
                if (!String.IsNullOrWhiteSpace(xelOption.Value))
                {
                    m_parameters.Add(xelOption.Value);
                }

                var s = $"{xelOption.Attribute("key").Value} {xelOption.Value}".Trim();
                if (!String.IsNullOrWhiteSpace(s))
                {
                    if (!String.IsNullOrEmpty(m_commandline))
                    {
                        m_commandline += " ";
                    }
                    m_commandline += s;
                }
            }

            return true;
        }
        #endregion
    }
}
