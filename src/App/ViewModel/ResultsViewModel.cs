/*
 * Data for the results window: a title and subtitle that notify bound views when they change, plus
 * a description and a list of Result items.
 */
using System.Collections.Generic;
using MisaLin.App.Model;
using MisaLin.Framework;

namespace MisaLin.App.ViewModel
{
    public class ResultsViewModel : ObservableObject
    {
        private string _title;
        private string _subtitle;
        public string Title
        {
            get => _title;
            set
            {
                _title = value;
                RaisePropertyChangedEvent("Title");
            }
        }

        public string SubTitle
        {
            get => _subtitle;
            set
            {
                _subtitle = value;
                RaisePropertyChangedEvent("SubTitle");
            }
        }

        /// <summary>
        /// Description and Results raise no change notification, so a view only sees what they held
        /// when it read them.
        /// </summary>
        public string Description { get; set; }

        public List<Result> Results { get; set; }
    }
}
