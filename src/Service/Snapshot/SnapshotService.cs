using System;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using System.Xml.Serialization;
using JalvoTo.Calculator.Model;
using JalvoTo.Common.Mediator;
using JalvoTo.Common.Mediator.Events;
using JalvoTo.Extensions;
using JalvoTo.Models;

namespace JalvoTo.Service.Snapshot
{
    /// <summary>
    /// Saves the current calculation as a .ark file in the save folder, written as SaveFileCommand
    /// writes it. Subscribes itself to the mediator, so each SaveSnapshotEventArgs saves one
    /// snapshot and raises SavedSnapshotEventArgs with its path.
    /// </summary>
    public class SnapshotService : ISnapshotService, IAmObserver<SaveSnapshotEventArgs>
    {
        private readonly EvterexRacerModel _model;
        private readonly ApplicationSettingsModel _settings;
        private readonly IMediator _mediator;

        public SnapshotService(EvterexRacerModel model, ApplicationSettingsModel settings, IMediator mediator)
        {
            _model = model;
            _settings = settings;
            _mediator = mediator;
            mediator.Subscribe(this);
        }

        /// <summary>
        /// The file is named after the snapshot time, e.g. "Snapshot 2024-05-01 14-30-00.ark", in
        /// the save folder, or the default save path when none is set. Returns the full path.
        /// </summary>
        public Task<string> SaveSnapshot(DateTime snapshotDateTime)
        {
            return Task.Run(() =>
            {
                var folder = string.IsNullOrEmpty(_settings.Settings.SaveFolder) ? FileExtensions.GetDefaultSavePath() : _settings.Settings.SaveFolder;
                Directory.CreateDirectory(folder);
                var fileName = Path.Combine(folder, "Snapshot " + snapshotDateTime.ToString("yyyy-MM-dd HH-mm-ss", CultureInfo.InvariantCulture) + ".ark");
                var writer = new XmlSerializer(typeof(EvterexRacerModel));
                using (var file = new FileStream(fileName, FileMode.Create))
                {
                    writer.Serialize(file, _model);
                }
                return fileName;
            });
        }

        /// <summary>
        /// Waits for the save, so a failure reaches the raiser and nothing is announced.
        /// </summary>
        public void Handle(SaveSnapshotEventArgs eventArgs)
        {
            var fileName = SaveSnapshot(DateTime.Now).GetAwaiter().GetResult();
            _mediator.RaiseEvent(new SavedSnapshotEventArgs(fileName));
        }
    }
}
