/*
 * Exposes the track, track event, comments and timestamp of the shared EvterexRacerModel for
 * binding, keeping no state of its own. It subscribes itself to the mediator on construction and,
 * on each LoadFileEventArgs, copies the loaded file's values into the model through its own
 * setters, stamps the current time and then calls UpdateWriteableProperties. Each setter writes to
 * the model and raises a change notification only when the value differs.
 */
using System;
using System.ComponentModel.Composition;
using JalvoTo.Calculator.Model;
using JalvoTo.Common.Mediator;
using JalvoTo.Common.Mediator.Events;
using JalvoTo.Models;

namespace JalvoTo.ViewModels
{
    [Export(typeof (FilePropertiesViewModel))]
    public class FilePropertiesViewModel : BaseViewModel, ISingleInstance, IShell, IAmObserver<LoadFileEventArgs>
    {
        #region Private Members
        private readonly EvterexRacerModel _model;
        private readonly IMediator _mediator;
        #endregion Private Members

        #region Constructor
        public FilePropertiesViewModel(EvterexRacerModel model, IMediator mediator)
        {
            _model = model;
            _mediator = mediator;
            _mediator.Subscribe(this);
        }
        #endregion Constructor

        #region Public Methods
        #region Handler Of Messages
        public void Handle(LoadFileEventArgs eventArgs)
        {
            Track = eventArgs.File.Track;
            TrackEvent = eventArgs.File.TrackEvent;
            Comments = eventArgs.File.Comments;
            // The timestamp is the moment of loading, not a value read from the file.
            DateTime = DateTime.Now;
            UpdateWriteableProperties();
        }
        #endregion Handler of Messages
        #endregion Public Methods

        #region Properties
        [WriteableProperty]
        public string Track
        {
            get { return _model.Track; }
            set
            {
                // Ordinal comparison: a change in letter case alone counts as a change and is
                // notified, while an equal value raises nothing.
                if (string.Equals(Track, value, StringComparison.Ordinal)) return;
                _model.Track = value;
                NotifyOfPropertyChange("Track");
            }
        }

        [WriteableProperty]
        public string TrackEvent
        {
            get { return _model.TrackEvent; }
            set
            {
                if (string.Equals(TrackEvent, value, StringComparison.Ordinal)) return;
                _model.TrackEvent = value;
                NotifyOfPropertyChange("TrackEvent");
            }
        }

        [WriteableProperty]
        public string Comments
        {
            get { return _model.Comments; }
            set
            {
                if (string.Equals(Comments, value, StringComparison.Ordinal)) return;
                _model.Comments = value;
                NotifyOfPropertyChange("Comments");
            }
        }

        [ReadOnlyProperty]
        public DateTime DateTime
        {
            get { return _model.DateTime; }
            set
            {
                // Uses object Equals, which boxes both values; DateTime equality compares ticks
                // only, so values that differ only in Kind count as equal and raise no
                // notification.
                if (Equals(DateTime, value))
                    return;
                _model.DateTime = value;
                NotifyOfPropertyChange("DateTime");
            }
        }
        #endregion Properties
    }
}
