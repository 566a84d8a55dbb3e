namespace pellenix.publisher.example
{
    using System;
    using System.Xml.Linq;
    using pellenix.publisher.plugins;
    using pellenix.publisher.system;

    /// <summary>Does the host's part: loads the job file given as the one argument,
    /// creates the action and calls it as the Pellenix Publisher would.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            // The job file path must be the first argument; without one, args[0] throws before
            // anything is printed.
            var job = new PublishingJob { XML = XDocument.Load(args[0]) };
            var plugin = new PreActionChangeDestFileName();
            IPublishingAction action = plugin;
            // Both interfaces are the same object, so options printed after pre-publishing show
            // what the job set.
            IActionOptions options = plugin;

            Console.WriteLine($"{action.Description} (visible: {action.IsVisible})");
            Console.WriteLine(options.OptionsHelp);
            Console.WriteLine(options.OptionsXML);

            Console.WriteLine($"Pre-publishing: {action.ExecutePrePublishing(job)}, destination: {job.Destination}");
            var result = new PublishingResult();
            Console.WriteLine($"Post-publishing: {action.ExecutePostPublishing(job, ref result)}");
            // Printed again because pre-publishing can replace the options with the job's own
            // element.
            Console.WriteLine(options.OptionsXML);
        }
    }
}
