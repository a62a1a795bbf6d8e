/*
 * Holds the label, maximum and current value of a progress bar plus a cancel flag. The owning view
 * model creates a CancellationTokenSource for each run and assigns it here; CancelCommand sets
 * Cancelled, which cancels that source, and the worker loop polls IsCancellationRequested after
 * each item. Reset clears only the three progress values, not the flag or the source.
 */
using MisaLin.Framework;
using MisaLin.Properties;
using System.Threading;
using System.Windows.Input;

namespace MisaLin.App.ViewModel
{
    public class ProgressViewModel : ObservableObject
    {
        private string _progressLabel;
        private int _progressMax;
        private int _progressCurrent;
        /// <summary>
        /// Stays true after a cancel until a caller sets it back to false, as ShredViewModel does
        /// after reporting the stop.
        /// </summary>
        private bool _cancelled;

        public ICommand CancelCommand { get; set; }

        public string ProgressLabel
        {
            get
            {
                return _progressLabel;
            }
            set
            {
                _progressLabel = value;
                RaisePropertyChangedEvent(nameof(ProgressLabel));
            }
        }

        public int ProgressMax
        {
            get
            {
                return _progressMax;
            }
            set
            {
                _progressMax = value;
                RaisePropertyChangedEvent(nameof(ProgressMax));
            }
        }

        public int ProgressCurrent
        {
            get
            {
                return _progressCurrent;
            }
            set
            {
                _progressCurrent = value;
                RaisePropertyChangedEvent(nameof(ProgressCurrent));
            }
        }

        /// <summary>
        /// Setting this to true cancels the current token source if one is set; false only clears
        /// the flag.
        /// </summary>
        public bool Cancelled
        {
            get
            {
                return _cancelled;
            }
            set
            {
                _cancelled = value;
                if (value && CancellationTokenSource != null)
                    CancellationTokenSource.Cancel();
                RaisePropertyChangedEvent(nameof(Cancelled));
            }
        }

        /// <summary>
        /// Set by the worker inside a using block, so outside a run it may hold a disposed source.
        /// </summary>
        public CancellationTokenSource CancellationTokenSource { get; set; }

        public ProgressViewModel()
        {
            Reset();

            // The button only raises the flag; stopping is left to the worker loop's next check.
            CancelCommand = new RelayCommand(param => Cancelled = true);
        }

        /// <summary>
        /// Called from the constructor so a new bar starts empty.
        /// </summary>
        public void Reset()
        {
            ProgressLabel = string.Empty;
            ProgressMax = 0;
            ProgressCurrent = 0;
        }
    }
}
