using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

// The stand-in host's state (ServiceCache) and the message boxes are shared, so tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace MireRexSSMSTools2012.Tests
{
    /// <summary>Answers the add-in's message boxes the way a user would.</summary>
    internal static class Dialogs
    {
        /// <summary>Runs the action, answering each message box it shows; returns how many it showed.</summary>
        public static int Answer(DialogResult answer, Action action)
        {
            HashSet<Form> shown = new HashSet<Form>();
            using (Timer timer = new Timer { Interval = 100 })
            {
                timer.Tick += (sender, e) =>
                {
                    foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
                    {
                        shown.Add(form);
                        form.DialogResult = answer;
                    }
                };
                timer.Start();
                action();
            }
            return shown.Count;
        }
    }
}
