/*
 * Defines analytics events named by four strings plus a JSON payload, and queues them as numbered
 * files under the temporary cache. The payload is built once and cached. The named constructors
 * build it at construction; otherwise Serialize builds it from the source, subject and scene
 * fields, lets subclasses add entries through PostSerialize, and keeps the result. Save writes the
 * next numbered file and updates index.txt, Load reads the lowest-numbered file back, and
 * DeleteSavedData removes that file.
 */
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System;
using UnityEngine;

public class StOptions : Dictionary<string, string> {
	/// <summary>
	/// Hides Dictionary.Add so that it returns the dictionary for chained adds; duplicate keys
	/// still throw.
	/// </summary>
	public new StOptions Add(string key, string value) {
		base.Add(key, value);
		return this;
	}
}

public class StatisticsInfo {
	public enum SourceType {Unknown, LevelUp, Cleaning, Buying, EnergyLow, Quest, Icon, Craft, Invite, Ask}
	public enum SubjectType {Unknown, Energy, BuyAllOffer, SpeedUp, Custom}
	public SubjectType subject;
	public string specificSubject = string.Empty;
	public string customSubject = string.Empty;
	public SourceType source;
	public string specificSource = string.Empty;

	public string[] eventName;
	public long ts;

	private string savedPath;
	private string serialized;

	public StatisticsInfo() {
		// Whole seconds since the Unix epoch in UTC.
		ts = (long) (DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
	}

	public StatisticsInfo(string n1, string n2, string n3, string n4, StOptions extra = null) {
		ts = (long) (DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
		eventName = new []{n1, n2, n3, n4};
		if (extra == null) {
			extra = new StOptions();
		}
		// This also writes ts into the caller's dictionary.
		extra["ts"] = ts.ToString();
		this.serialized = extra != null ? JsonModel.Dumps(extra, true) : string.Empty;
	}

	public StatisticsInfo(string n1, string n2, string n3, string n4, string data) {
		ts = (long) (DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
		eventName = new []{n1, n2, n3, n4};
		if (string.IsNullOrEmpty(data)) {
			data = "{}";
		}
		var options = JsonModel.Loads<StOptions>(data);
		options["ts"] = ts.ToString();
		this.serialized = JsonModel.Dumps(options, true);
	}

	public string Serialize() {
		// Once built or loaded, the payload is returned as it is, and later field changes are
		// ignored.
		if (serialized != null) {
			return serialized;
		}
		var data = new StOptions();
		var prefs = ScenePreferences.current;
		data["scene"] = prefs == null ? "none" : Reference.GetAsset<SceneInfo>(ScenePreferences.current.sceneUID).StatisticName;
		if (source != SourceType.Unknown) {
			data["source"] = ToUnderScore(source.ToString());
			data["subsource"] = ToUnderScore(specificSource);
		}
		if (subject != SubjectType.Unknown) {
			data["subject"] = ToUnderScore(subject == SubjectType.Custom ? customSubject : subject.ToString());
			data["subsubject"] = ToUnderScore(specificSubject);
		}
		data["ts"] = ts.ToString();
		PostSerialize(data);
		serialized = JsonModel.Dumps(data, true);
		return serialized;
	}

	protected virtual void PostSerialize(StOptions data) {
		
	}

	public int Save() {
		string dirpath = Application.temporaryCachePath + "/stat/";
		if (!Directory.Exists(dirpath)) {
			Directory.CreateDirectory(dirpath);
		}

		int index = 0;
		var indexPath = dirpath + "index.txt";
		if (File.Exists(indexPath)) {
			// index.txt holds the last number written, so files are numbered 1, 2, 3 and so on;
			// CreateNew throws if the file already exists.
			index = int.Parse(File.ReadAllText(indexPath));
		}
		index++;

		string path = dirpath + index + ".dat";
		using (var fs = File.Open(path, FileMode.CreateNew))
		using (var bytes = new BinaryWriter(fs)) {
			// Load reads these fields back in this same order.
			bytes.Write(eventName[0]);
			bytes.Write(eventName[1]);
			bytes.Write(eventName[2]);
			bytes.Write(eventName[3]);
			bytes.Write(ts);
			bytes.Write(Serialize());
		}

		File.WriteAllText(indexPath, index.ToString());

		savedPath = path;

		return index;
	}

	public static StatisticsInfo Load(int index = -1) {
		string dirpath = Application.temporaryCachePath + "/stat/";
		if (!Directory.Exists(dirpath)) {
			Directory.CreateDirectory(dirpath);
		}

		if (index == -1) {
			// Only names starting with a digit count, which excludes index.txt; the smallest
			// number is the oldest saved event, so 3.dat and 4.dat give 3.
			var dirs = Directory.GetFiles(dirpath).Select(f => Path.GetFileName(f)).Where(f => char.IsDigit(f[0]));
			if (dirs.Count() == 0) {
				return null;
			}
			index = dirs.Select(f => int.Parse(f.Split(".".ToCharArray())[0])).Min();
		}

		string path = dirpath + index + ".dat";
		var info = new StatisticsInfo();
		using (var fs = File.OpenRead(path))
		using (var bytes = new BinaryReader(fs)) {
			info.eventName = new []{bytes.ReadString(), bytes.ReadString(), bytes.ReadString(), bytes.ReadString()};
			info.ts = bytes.ReadInt64();
			info.serialized = bytes.ReadString();
		}
		info.savedPath = path;
		return info;
	}

	public void DeleteSavedData() {
		if (savedPath != null && File.Exists(savedPath)) {
			File.Delete(savedPath);
		}
	}

	/// <summary>
	/// Lowercases the text and splits it before each capital: BuyAllOffer becomes buy_all_offer and
	/// LevelUp becomes level_up, while an empty string gives an empty result.
	/// </summary>
	private string ToUnderScore(string val) {
		List<string> list = new List<string>();
		foreach(var c in val)
		{
			if(char.IsUpper(c)||list.Count == 0)
			{
				list.Add(string.Empty);
			}
			list[list.Count - 1] += char.ToLower(c);
		}
		return string.Join("_", list.ToArray());
	}
}
