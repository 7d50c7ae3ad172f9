/*
 * Keeps one in-memory instance per model type, keyed by the type's simple name, and persists it as
 * JSON or XML depending on OGKey.OGDatastoreSaveAsXml. On device the text goes into PlayerPrefs
 * under the type name; in the editor it goes to a file under persistentDataPath/Datastores.
 * GetModel loads from storage on first use, falling back to a new instance, and caches the result.
 * Saves either write at once or go into a buffer that a coroutine flushes after a delay or after
 * two frames. It also times disk access for logging and registers debug-menu buttons.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using LitJson;

public class OGDatastore : BasePlugin, IOGDatastore
{
	// Datastore Parameters
	private Dictionary<string, object> datamodels = new Dictionary<string, object>();
	/// <summary>
	/// These three record the slowest single load or save, and they are updated only while
	/// m_logEnabled is true.
	/// </summary>
	private bool m_maxDiskAccessIsWrite = true;
	private double m_maxDiskAccessTimeInMs = 0;
	private string m_maxDiskAccessModelName;
	private int m_writeToDiskCount;

	// AutoSaveData Parameters
	private int saveDataLastTimeInSeconds = -1;
	/// <summary>
	/// PlayerPrefs.Save is called at most once per this many seconds of app time; the -1 above
	/// makes the first save flush immediately.
	/// </summary>
	private int saveDataIntervalTimeInSeconds = 60;

	//WaitingSaveArea Parameters
	private int GameDbSaveCount = 0;
	/// <summary>
	/// These per-model counters change only when OGKey.EnableOGDatastoreCountLog is on, and they
	/// feed its log lines.
	/// </summary>
	private int GameDbLoadCount = 0;
	private int AnalyticsAutoDbSaveCount = 0;
	private int AnalyticsAutoDbLoadCount = 0;
	private int StatsDbSaveCount = 0;
	private int StatsDbLoadCount = 0;

	/// <summary>
	/// True while a delayed-save coroutine is waiting, so a second positive-delay request joins it
	/// instead of starting another.
	/// </summary>
	private bool isStartSave;
	private WaitForEndOfFrame waitForEndOfFrame = new WaitForEndOfFrame ();
	/// <summary>
	/// Buffer of models awaiting a delayed write, keyed by full type name; datamodels uses the
	/// simple name instead.
	/// </summary>
	private Dictionary<string, object> waitToSaveDataModels = new Dictionary<string, object> ();
	
	protected OGDatastore(){}

	/// <summary>
	/// Raised when stored data exists but could not be read or turned into a model, after a fresh
	/// instance has replaced it.
	/// </summary>
	public OGDatastoreDelegate OnFailedToDeserializeDB { get; set; }

	private string DsDirectory {
		get {
			return Application.persistentDataPath + "/Datastores";
		}
	}

	/// <summary>
	/// The extension follows the format flag, for example "…/Datastores/GameDb.xml" in XML mode or
	/// "…/Datastores/GameDb.json" otherwise.
	/// </summary>
	private string DsFilepathFormat {
		get {
			if (OGKey.OGDatastoreSaveAsXml){
				return DsDirectory + "/{0}.xml";
			} else {
				return DsDirectory + "/{0}.json";
			}
		}
	}



	public double maxDiskAccessTimeInMs {
		get {
			return m_maxDiskAccessTimeInMs;
		}
	}

	public string maxDiskAccessModelName {
		get {
			return m_maxDiskAccessModelName;
		}
	}

	public GameDb GameDb { get; set; }

	/// <summary>
	/// GameDb is loaded eagerly, so SaveGameDbToDiskIfOk has a model to write.
	/// </summary>
	public override void Init(){
		this.GameDb = this.GetModel<GameDb>();
	}

	/// <summary>
	/// A cache hit returns the same instance every time, so callers share and mutate one object per
	/// type; a miss goes to storage and caches the result.
	/// </summary>
	public T GetModel<T>() 
		where T : class, new() {
		
		string tName = typeof(T).Name;
		if (datamodels.ContainsKey(tName)) {
			return (T)datamodels [tName];
		}

		return (T)LoadModelFromDisk<T>();
	}

	private object LoadModelFromDisk<T>()
		where T : class, new()
	{
		System.Diagnostics.Stopwatch stopwatch = new System.Diagnostics.Stopwatch ();
		if (m_logEnabled){
			stopwatch.Start ();
		}
		

		string tName = typeof(T).Name;
		if (OGKey.EnableOGDatastoreCountLog){
			try {
				int count = 0;
				switch(tName){
				case "AnalyticsAutoDB":
					AnalyticsAutoDbLoadCount++;
					count = AnalyticsAutoDbLoadCount;
					break;
				case "GameDb":
					GameDbLoadCount++;
					count = GameDbLoadCount;
					break;
				case "OGStatsDb":
					StatsDbLoadCount++;
					count = StatsDbLoadCount;
					break;
				}
				Debug.Log("Load Log: "+tName+", Count: "+ count.ToString());
			}catch{}
		}

		string filepath = string.Format (DsFilepathFormat, tName);
		object model = null;
		if (OGPlatform.IsEditor && File.Exists (filepath) || !(OGPlatform.IsEditor) && PlayerPrefs.HasKey (tName)) {
			string dsText = String.Empty;
			try {
				if(!(OGPlatform.IsEditor)) {
					dsText = PlayerPrefs.GetString(tName);
				} else {
					dsText = File.ReadAllText (filepath);
				}

				
				try {
					// On device the PlayerPrefs key does not change with the format flag, so text
					// saved in the other format reaches this deserializer. In the editor the file
					// extension changes instead, and the stored file is simply not found.
					if (!OGKey.OGDatastoreSaveAsXml){
						model	= JsonMapper.ToObject<T>(dsText);

					} else {
						var serializer	= new XmlSerializer(typeof(T));
						var reader		= XmlReader.Create(new StringReader (dsText));
						model			= serializer.Deserialize (reader);
					}
				} catch (System.Exception e) { 
					Debug.LogErrorFormat ("Failed to deserialize DB. Probably db XML contains type that cannot be cast to type in Model.\n" +
					"Check if you have changed your data type for your db schema. Error:\n" + e.Message);
					// The outer finally replaces the null with a new T and raises the callback.
				}
			} catch (System.Exception e) { 
				Debug.LogErrorFormat ("Failed to deserialize DB. Cannot decrypt. Error:\n" + e.Message);
			} finally {
				// Any read or parse failure ends here with a fresh model, and the callback fires.
				// The stored text itself is untouched until the next save overwrites it.
				if (model == null) {
					model = new T ();
					if (OnFailedToDeserializeDB != null) {
						OnFailedToDeserializeDB ();
					}
				}
			}
		} else {
			model = new T();

			// With nothing stored, a new default model is used with no callback. In dev mode it is
			// test-serialized to XML, and the output is discarded, only to log types XmlSerializer
			// cannot handle.
			if (OGKey.IsDevMode) {
				// This will help validate whether we need to automatically add a new property to the model.
				try {
					XmlSerializer serializer	= new XmlSerializer(model.GetType());
					StringWriter writer			= new StringWriter();
					serializer.Serialize(writer, model);
				} catch(System.Exception e){
					Debug.LogError("[OGDatastore] LoadModelFromDisk() :: Unable to serialize model [ " + tName + " ], error=" + e.Message);
				}
			}
		}
		
		if (model != null) {
			string typeName = typeof(T).Name;
			if (datamodels.ContainsKey (typeName)) {
				datamodels [typeName] = model;
			} else {
				datamodels.Add (typeof(T).Name, model);
			}
		}

		if (m_logEnabled){
			stopwatch.Stop ();
			double ms = stopwatch.Elapsed.TotalMilliseconds;
			if (ms > m_maxDiskAccessTimeInMs){
				
				m_maxDiskAccessTimeInMs	= ms;
				m_maxDiskAccessModelName = tName;
				m_maxDiskAccessIsWrite	= false;
			}
		}

		return model;
	}

	/// <summary>
	/// Writes one model immediately and ignores null; every other save path ends up here.
	/// </summary>
	private void SaveModelToDisk(object datamodel) {
		
		if(datamodel == null) {
			if (m_logEnabled) {
				Debug.Log("[OGDatastore] SaveDataModelToDisk() - datamodel is null");
			}
			return;
		}

		System.Diagnostics.Stopwatch stopwatch = new System.Diagnostics.Stopwatch ();

		if (m_logEnabled){
			stopwatch.Start ();
		}

		string tName = datamodel.GetType().Name;
		if (OGKey.EnableOGDatastoreCountLog){
			try {
				int count = 0;
				switch(tName){
				case "AnalyticsAutoDB":
					AnalyticsAutoDbSaveCount++;
					count = AnalyticsAutoDbSaveCount;
					break;
				case "GameDb":
					GameDbSaveCount++;
					count = GameDbSaveCount;
					break;
				case "OGStatsDb":
					StatsDbSaveCount++;
					count = StatsDbSaveCount;
					break;
				}
				Debug.Log("Save Log: "+tName+", Count: "+ count.ToString());
			}catch{}
		}

		// The folder is created on every platform, although only the editor writes files into it.
		if(!Directory.Exists(DsDirectory)) {
			Directory.CreateDirectory(DsDirectory);
		}
		
		try {
			string payload;
			if(!(OGKey.OGDatastoreSaveAsXml)) {
					payload = JsonMapper.ToJson(datamodel);
			} else {
				var serializer	= new XmlSerializer(datamodel.GetType());
				var writer		= new StringWriter();
				
				serializer.Serialize(writer, datamodel);
				payload = writer.ToString();
			}
			
			// On device, SetString takes effect at once, but the PlayerPrefs.Save flush is
			// throttled. For example, with the first save at 10 s, a save at 50 s does not flush
			// (40 ≤ 60) and one at 71 s does (61 > 60).
			if (!(OGPlatform.IsEditor)) {
				PlayerPrefs.SetString(tName, payload);
				if (saveDataLastTimeInSeconds < 0){
					saveDataLastTimeInSeconds = (int)TechMgr.Stats.AppTimeInSeconds;
					PlayerPrefs.Save();
				} else {
					if (TechMgr.Stats.AppTimeInSeconds - saveDataLastTimeInSeconds > saveDataIntervalTimeInSeconds){
						saveDataLastTimeInSeconds = (int)TechMgr.Stats.AppTimeInSeconds;
						PlayerPrefs.Save();
					}
				}
				if (m_logEnabled){
					Debug.Log("--- SetString Succed ---  StringLength = "+payload.Length);
				}
				
			} else {
				File.WriteAllText (string.Format (DsFilepathFormat, tName), payload);
			}
			// Only successful writes are counted, for the session summary logged on pause.
			m_writeToDiskCount++;
		} catch(System.Exception e){
			Debug.LogError("[OGDatastore] SaveModelToDisk() :: Unable to serialize model [ " + tName + " ], error=" + e.Message);
		}

		if (m_logEnabled){
			stopwatch.Stop ();
			double ms = stopwatch.Elapsed.TotalMilliseconds;
			if (ms > m_maxDiskAccessTimeInMs){
				m_maxDiskAccessTimeInMs	= ms;
				m_maxDiskAccessModelName = tName;
				m_maxDiskAccessIsWrite	= true;
			}
		}
	}

	// before call this function, you must call GetModel<>() first.
	private void SaveModelToDisk(object datamodel, float waitSecond) {
		// A waitSecond of 0 writes at once. A negative value buffers the model and restarts the
		// two-frame flush. A positive value buffers it and starts a timed flush only when none is
		// pending, so it joins any wait already running.
		if(datamodel == null) {
			if (m_logEnabled) {
				Debug.Log("[OGDatastore] SaveDataModelToDisk() - datamodel is null");
			}
		}
		else if (waitSecond == 0) {
			SaveModelToDisk (datamodel);
		} else {
			SaveModelToBuffer (datamodel);
			if (waitSecond < 0) {
				StopCoroutine ("_SaveModelToDiskDelay");
				StartCoroutine ("_SaveModelToDiskDelay", waitSecond);
			} else if (!isStartSave) {
				StartCoroutine ("_SaveModelToDiskDelay", waitSecond);
			}
		}
	}

	private IEnumerator _SaveModelToDiskDelay(float waitSecond){
		isStartSave = true;
		if (m_logEnabled && OGKey.EnableOGDatastoreCountLog) {
			Debug.Log ("Start waiting to save: " + waitSecond.ToString () + " second");
		}

		// The two end-of-frame waits collect requests until the end of the next frame, and a
		// further negative request restarts this wait.
		if (waitSecond < 0) {
			yield return waitForEndOfFrame;
			yield return waitForEndOfFrame;
		} else {
			yield return new WaitForSeconds (waitSecond);
		}
		// isStartSave stays true through the flush and is cleared only afterwards.
		SaveBufferToDisk ();
		isStartSave = false;
	}


	public void SaveModelToBuffer(object datamodel) {
		// A second request for the same type is skipped. The buffer holds a reference, so later
		// changes to that object are still written at flush time.
		if (!waitToSaveDataModels.ContainsKey (datamodel.GetType ().ToString ())) {		
			if (m_logEnabled && OGKey.EnableOGDatastoreCountLog) {
				Debug.Log ("WaitingSaveArea add: "+datamodel);
			}
			waitToSaveDataModels.Add (datamodel.GetType ().ToString (), datamodel);
		} else {
			if (m_logEnabled && OGKey.EnableOGDatastoreCountLog) {
				Debug.Log ("Already exist model: " + datamodel + " in WaitingSaveArea");
			}
		}
	}

	public void SaveBufferToDisk() {
		foreach (string type in waitToSaveDataModels.Keys) {
			SaveModelToDisk (waitToSaveDataModels [type]);
		}
		// The buffer is cleared only after every entry has been written; the writes themselves do
		// not touch the buffer.
		waitToSaveDataModels.Clear ();
	}

	public void SaveGameDbToDiskIfOk() {
		SaveModelToDisk(this.GameDb, 0);
	}
	
	public void SaveAllModelsToDisk() {
		foreach (string type in datamodels.Keys) {
			SaveModelToDisk (datamodels [type]);
		}	
	}

	public void SaveAllModelsToDisk(float second) {
		foreach (string type in datamodels.Keys) {
			SaveModelToDisk (datamodels [type], second);
		}
	}

	/// <summary>
	/// This does nothing unless a model of this type is already cached, and the new object is not
	/// added otherwise.
	/// </summary>
	public void OverwriteModelToDisk<T>(object newDataModel){
		foreach (string type in datamodels.Keys) {
			if (type.Equals (typeof(T).Name)) {
				datamodels [type] = newDataModel;
				SaveModelToDisk (newDataModel, 0);
				// The loop stops right after the replacement, so the enumerator is never advanced
				// over the changed dictionary.
				break;
			}
		}
	}

	/// <summary>
	/// This uses the -1 path, so the write happens at the end of the next frame together with other
	/// requests. Uncached types are skipped.
	/// </summary>
	public void SaveModelToDisk<T>() {
		foreach (string type in datamodels.Keys) {
			if (type.Equals (typeof(T).Name)) {
				SaveModelToDisk (datamodels [type], -1f);
				break;
			}
		}
	}

	public void SaveModelToDisk<T>(float second) {
		foreach (string type in datamodels.Keys) {
			if (type.Equals (typeof(T).Name)) {
				SaveModelToDisk (datamodels [type], second);
				break;
			}
		}
	}
	// For debug.
	public string __ReadModelFromDiskAsXmlString<T>() 
		where T : class {
		// This reads only editor files; on device no file is normally present, and null is
		// returned.
		string fp = string.Format (DsFilepathFormat, typeof(T).Name);
		if (File.Exists(fp)) {
			string model = File.ReadAllText (fp);
			return model;
		}
		return null;
	}

	public string _ReadAllModelsFromDiskAsXmlString() {
		// The folder check applies on every platform, so on device nothing is returned until a
		// save has created the folder.
		if (!Directory.Exists (DsDirectory)) {
			return null;
		}

		var filepaths = Directory.GetFiles (DsDirectory);
		string result = null;
		if (!OGPlatform.IsEditor) {
			foreach (string type in datamodels.Keys) {
				// On device, only types already cached are printed; in the editor, every file in
				// the folder is read.
				result += PlayerPrefs.GetString (type) + "\n\n\n";
			}
		} else if (filepaths != null) {
			foreach (string fp in filepaths) {
				if (result == null) {
					result = File.ReadAllText (fp);
				} else {
					string results = File.ReadAllText (fp);
					result += "\n\n\n" + results;
				}
			}	
		}

		return result;
	}
	
	/// <summary>
	/// This clears the files, the cache and every PlayerPrefs key, then Init reloads GameDb as a
	/// fresh default instance.
	/// </summary>
	public void __DeleteAllModelsFromDisk(){
		if(Directory.Exists(DsDirectory)) {
			Directory.Delete(DsDirectory, true);
		}
		datamodels.Clear();
		PlayerPrefs.DeleteAll ();
		Init();
	}

	/// <summary>
	/// Only the editor file and the cache entry are removed; a PlayerPrefs entry stays, so on
	/// device the next GetModel&lt;T&gt; loads it again.
	/// </summary>
	public void __DeleteModelFromDisk<T>() 
		where T : class {
		if(Directory.Exists(DsDirectory)) {
			string fp	= string.Format(DsFilepathFormat, typeof(T).Name);
			if(File.Exists(fp)) {
				File.Delete(fp);
			}	
		}
		datamodels.Remove(typeof(T).Name);
	}

	public void _PrintModelFromCache<T>()
	{
		foreach (string type in datamodels.Keys) {
			if (type.Equals (typeof(T).Name)) {
				object datamodel = datamodels [type];
				OGTechUtil.ConvertObjectToXmlString<T> (datamodel, type, true);
				break;
			}
		}
	}
	
	public void _PrintAllData(){
		Debug.Log("[OGDatastore] All Data on disk:\n\n" + _ReadAllModelsFromDiskAsXmlString() + "\n\n");
		TechMgr.Backdoor.SetStatus("Data printed on log. See log.");
	}

	public void _DeleteAllData() {
		__DeleteAllModelsFromDisk();
		TechMgr.Backdoor.SetStatus("[OGDatastore] All data reset. Please restart app.");
	}
	public void _DeleteAllDataAndInitGameMgr() {
		__DeleteAllModelsFromDisk();

		// Unlike _DeleteAllData, this reinitializes GameMgr right away, so the game picks up the
		// fresh models without a restart.
		Singleton<GameMgr>.Instance.Init ();

		TechMgr.Backdoor.SetStatus("[OGDatastore] All data reset. Init GameMgr.");
	}

	public override void _RegisterBackdoor() {
		TechMgr.Backdoor.AddTitle("[ OGDatastore ]");

		TechMgr.Backdoor.AddButton("Enable/Disable Logs", delegate {
			m_logEnabled		= !m_logEnabled;
			TechMgr.Backdoor.SetStatus("Datastore Log Enabled = " + m_logEnabled);
		});

		// The parameterless overload is used here, so the button writes every cached model at
		// once.
		TechMgr.Backdoor.AddButton("Save all models to disk", SaveAllModelsToDisk);
		
		TechMgr.Backdoor.AddButton("Print all Db", _PrintAllData);
		

		TechMgr.Backdoor.AddSpacing();
		TechMgr.Backdoor.AddButton("Reset all Data", _DeleteAllDataAndInitGameMgr);

	}

	public override void _OnApplicationPause (bool pauseStatus){
		if (pauseStatus){
			// Pausing writes every cached model immediately, so buffered or throttled changes are
			// not left only in memory.
			SaveAllModelsToDisk();
			// The interval limit on PlayerPrefs.Save does not apply to this flush.
			PlayerPrefs.Save();
		}

		// The summary is logged only above 50 writes, and the counter resets on each pause only
		// while logging is on.
		if (pauseStatus){
			if (m_logEnabled) {
				if (m_writeToDiskCount > 50) {
					Debug.LogFormat (	"[OGDatastore] Session WriteToDiskCount = [ {0} ] times\n" +
					"(If this number is too large, write to disk might be called too many times.)\n\n" +
					"Longest disk Access: Time=[ {1:0}ms ], Model=[ {2} ], Access=[ {3} ]\n", 
						m_writeToDiskCount,
						m_maxDiskAccessTimeInMs,
						m_maxDiskAccessModelName,
						m_maxDiskAccessIsWrite ? "write" : "read");
				}
				m_writeToDiskCount = 0;
			}

		}
	}
}
