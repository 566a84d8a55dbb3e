// Stand-in for the API of the Pellenix Publisher, the host program that loads this plug-in,
// which is not to be had here: only the members that src/ uses.
namespace pellenix.publisher.system
{
    using System.Xml.Linq;

    /// <summary>An action that the host runs before and after publishing a job</summary>
    public interface IPublishingAction
    {
        bool IsVisible { get; }
        string Description { get; }
        bool ExecutePrePublishing(PublishingJob job);
        bool ExecutePostPublishing(PublishingJob job, ref PublishingResult result);
    }

    /// <summary>An action's options, as the host shows them</summary>
    public interface IActionOptions
    {
        string OptionsHelp { get; }
        XElement OptionsXML { get; }
    }

    /// <summary>A publishing job: its XML and where it is published to</summary>
    public class PublishingJob
    {
        public XDocument XML { get; set; }
        public string Destination { get; set; }
    }

    /// <summary>The result of publishing a job</summary>
    public class PublishingResult
    {
    }
}
