// A plain stand-in for the I2 Localization plug-in, written for headless runs: one source of terms read from Resources/I2Languages.tsv.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace I2.Loc {
	public class TermData { public string Term; public string Description; }

	public class LanguageSource {
		readonly List<TermData> terms = new List<TermData>();
		internal LanguageSource(string path) {
			if (!File.Exists(path)) { Debug.LogWarning("No localization data at " + path); return; }
			foreach (var raw in File.ReadAllLines(path)) {
				if (string.IsNullOrWhiteSpace(raw)) continue;
				string line = raw.TrimEnd('\r'); int tab = line.IndexOf('\t');
				terms.Add(tab < 0 ? new TermData { Term = line, Description = "" } : new TermData { Term = line.Substring(0, tab), Description = line.Substring(tab + 1) });
			}
		}
		public List<string> GetTermsList() => terms.ConvertAll(t => t.Term);
		public TermData GetTermData(string term) => terms.Find(t => t.Term == term);
	}

	public static class LocalizationManager {
		static List<LanguageSource> sources;
		public static List<LanguageSource> Sources => sources ??= new List<LanguageSource> { new LanguageSource(Path.Combine(AppContext.BaseDirectory, "Resources", "I2Languages.tsv")) };
	}
}
