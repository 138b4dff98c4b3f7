using System;
using System.Collections.Generic;
using System.Linq;

using DataAccess;

using GothicQuestVerwaltung.Model;

namespace GothicQuestVerwaltung
{
    [DataClass("Settings")]
    public class Settings : DataObject
    {
        private static Settings _instance;

        public static Settings Instance()
        {
            if (_instance == null)
            {
                _instance = new DataCollection<Settings>().FirstOrDefault() ?? new Settings();
            }

            return _instance;
        }

        [DataField(PrimaryKey = true)]
        public Guid Id { get; set; } = Guid.NewGuid();

        [DataField]
        public string GothicPath { get; set; }

        [DataField]
        public string SpeechExportPath { get; set; }

        [DataField]
        public bool Autoload { get; set; }

        public List<ValidatorSettings> ValidationList { get; } = new List<ValidatorSettings>();
    }
}
