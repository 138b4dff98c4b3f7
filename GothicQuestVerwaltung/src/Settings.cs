/*
 * Keeps the program's settings as one stored data record, loaded once on first use. It also builds
 * per-validator settings by finding the validator classes in this assembly through reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using DataAccess;

using GothicQuestVerwaltung.Interface;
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
                // The first stored record is used; if there is none, a new record with defaults is
                // used but is not stored here.
                _instance = new DataCollection<Settings>().FirstOrDefault() ?? new Settings();
            }

            return _instance;
        }

        [DataField(PrimaryKey = true)]
        public Guid Id { get; set; } = Guid.NewGuid();

        [DataField]
        public string GothicPath { get; set; }

        [DataField]
        public string SpeechExportPath { get; set; } = System.IO.Path.GetTempPath();

        [DataField]
        public bool Autoload { get; set; }

        /// <summary>
        /// A setting for each validator of the program: the stored one, else a new one that is switched off
        /// </summary>
        public List<ValidatorSettings> ValidationList
        {
            get
            {
                var tmpStored = new DataCollection<ValidatorSettings>().ToList();
                Type[] tmpTypes;
                try
                {
                    tmpTypes = typeof(Settings).Assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException inException)
                {
                    // When some types fail to load, the exception still lists the loaded ones,
                    // with null for the others; those nulls are filtered out below.
                    tmpTypes = inException.Types;
                }

                // Stored settings are matched by full class name; new entries are rebuilt on each
                // get and are not saved.
                return tmpTypes.Where(inType => inType != null && !inType.IsAbstract && inType.GetInterfaces().Contains(typeof(IValidateData)))
                    .Select(inType => tmpStored.FirstOrDefault(inItem => inItem.ClassName == inType.FullName) ?? new ValidatorSettings { ClassName = inType.FullName })
                    .ToList();
            }
        }
    }
}
