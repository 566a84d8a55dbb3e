/*
 * Checks the action through the host's interfaces, building job documents in the pubcore namespace
 * with two helpers: Extern makes one extern entry carrying a destfilename option, and Job wraps
 * such entries in a job element. The tests expect pre-publishing to take the destination from the
 * entry whose assembly class equals ThisClass, and otherwise to return false and leave Destination
 * alone. They also expect OptionsXML to move from default options to the job's own options element
 * after a run.
 */
namespace pellenix.publisher.plugins.tests
{
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;
    using pellenix.publisher.system;
    using Xunit;

    /// <summary>Calls the action through its interfaces, as the host does</summary>
    public class PreActionChangeDestFileNameTests
    {
        /// <summary>
        /// Must match the class attribute the action looks for; Extern entries with any other class
        /// name stand for foreign actions.
        /// </summary>
        private const string ThisClass = "pellenix.publisher.plugins.PreActionChangeDestFileName";
        private static readonly XNamespace m_pc = "http://www.pellenix.com/namespaces/pubcore";

        private static XElement Extern(string className, string key, string value)
        {
            return new XElement(m_pc + "extern",
                new XElement(m_pc + "assembly", new XAttribute("class", className)),
                new XElement(m_pc + "options",
                    new XElement(m_pc + "option", new XAttribute("name", "destfilename"), new XAttribute("key", key), value)));
        }

        private static PublishingJob Job(params XElement[] externs)
        {
            // With no externs the job element gets no actions child at all, which covers a job
            // without actions.
            var actions = externs.Length == 0 ? null : new XElement(m_pc + "actions", externs);
            // Destination starts as "unchanged" so the tests can see whether pre-publishing wrote
            // it.
            return new PublishingJob { XML = new XDocument(new XElement(m_pc + "job", actions)), Destination = "unchanged" };
        }

        [Fact]
        public void PrePublishingSetsDestinationFromOwnOptionAndPostPublishingSucceeds()
        {
            IPublishingAction action = new PreActionChangeDestFileName();
            var job = Job(Extern("other.plugins.Action", "", "other.html"), Extern(ThisClass, "", "out/A/index.html"));
            var result = new PublishingResult();

            Assert.True(action.ExecutePrePublishing(job));
            // The relative option value is expected back as a full path, resolved against the
            // current directory.
            Assert.Equal(Path.GetFullPath("out/A/index.html"), job.Destination);
            Assert.True(action.ExecutePostPublishing(job, ref result));
        }

        [Fact]
        public void PrePublishingWithoutOwnDestinationReturnsFalseAndLeavesDestination()
        {
            // Three cases: no actions, only a foreign action, and an own entry whose key and value
            // are a single space, which must count as no destination.
            foreach (var job in new[] { Job(), Job(Extern("other.plugins.Action", "", "other.html")), Job(Extern(ThisClass, " ", " ")) })
            {
                IPublishingAction action = new PreActionChangeDestFileName();
                Assert.False(action.ExecutePrePublishing(job));
                Assert.Equal("unchanged", job.Destination);
            }
        }

        [Fact]
        public void HostListsActionWithDefaultOptionsThenJobOptions()
        {
            var plugin = new PreActionChangeDestFileName();
            IPublishingAction action = plugin;
            IActionOptions options = plugin;
            Assert.True(action.IsVisible);
            Assert.NotEmpty(action.Description);
            Assert.Contains("destfilename", options.OptionsHelp);

            var option = Assert.Single(options.OptionsXML.Elements(m_pc + "option"));
            Assert.Equal("destfilename", option.Attribute("name").Value);
            Assert.Equal("True", option.Attribute("required").Value);
            Assert.Equal("string", option.Attribute("type").Value);

            var job = Job(Extern(ThisClass, "", "out/A/index.html"));
            action.ExecutePrePublishing(job);
            // Same rather than Equal, so OptionsXML must be the job's options element itself, not
            // a copy.
            Assert.Same(job.XML.Descendants(m_pc + "options").Single(), options.OptionsXML);
        }

        [Fact]
        public void SafeReturnsNullOnlyForNullObject()
        {
            var page = new XElement("page", new XElement("node"));
            // Safe must return null for a null element instead of running the lambda on it.
            Assert.Null(((XElement)null).Safe(x => x.Element("node")));
            Assert.Same(page.Element("node"), page.Safe(x => x.Element("node")));
        }
    }
}
