/*
 * Base class for data kept as JSON files in a Save folder beside the application's data folder.
 * Instances serialize themselves with LitJson, either synchronously or on a lowest-priority
 * background thread through SaveOperation. Static helpers load objects back, delete files, read
 * and write text and PNG textures, and convert vectors and colours into number arrays or HTML
 * colour strings. Every file name is resolved by prefixing it with GetSavePath.
 */
using System.IO;
using UnityEngine;
using LitJson;
using System.Threading;
using TinyJSON;

namespace SerializedData{
	public class BaseData : IBaseData{
        /// <summary>
        /// Callback run on the save thread once LazySaveToFile has written its file.
        /// </summary>
        public delegate void OnSaveFinished();

        /// <summary>
        /// Same value as GetSavePath.
        /// </summary>
        public static string savePath{
			get {
				return Application.dataPath+"/../Save/";
			}
		}

        public static bool FileExists(string filename) {
            return File.Exists(GetSavePath() + filename);
        }

		/// <summary>
		/// Returns true only when the path starts with the save folder, and logs an error
		/// otherwise.
		/// </summary>
		public static bool IsUnsafe(string filename){
			if (!filename.StartsWith (GetSavePath ())){
				Debug.LogError ("Attempted to modify a file outside the save directory!!! " + filename);
				return false;
			}
			return true;
		}

        public bool SaveToFile(string filename) {
            // The object's public data, subclass fields included, is serialized; filename is
            // relative to the save folder and may contain subfolders.
            string json = JsonMapper.ToJson(this);
            string path = GetSavePath() + filename;
            return SaveTextToFile(path, json);
        }

		public static bool SaveTextToFile(string path, string text){
			
			// Directories missing from the path are created first, so File.CreateText does not
			// fail on them.
			string directory = Path.GetDirectoryName(path);
			if( !Directory.Exists(directory) ){
				Directory.CreateDirectory(directory);
			}
			
			StreamWriter writer;
			try{
				writer = File.CreateText(path);
			}catch(IOException e){
				
				string error = string.Format("Can't write to '{0}', access denied: {1}", path, e.Message);
				Debug.LogError(error);
				return false;
			}
			
			// A failure while writing is not caught, so it escapes without a return value; the
			// finally still closes the file.
			try{
				writer.WriteLine(text);
			}finally{
				writer.Close();
			}
			Debug.Log ("Wrote to "+path);
			return true;
		}

        public bool LazySaveToFile(string filename, OnSaveFinished onFinished=null) {
            string json = JsonMapper.ToJson(this);
            string path = GetSavePath() + filename;


            // The JSON is produced on the calling thread, so later changes to the object do not
            // affect what is written; only the file write runs on the new thread.
            SaveOperation saveOp = new SaveOperation(json, path, onFinished);
            Thread lazySave = new Thread(saveOp.doLazySave);

            lazySave.Priority = System.Threading.ThreadPriority.Lowest;
            lazySave.Start();
            // Returns true as soon as the thread starts. An IOException when opening the file is
            // only logged by the thread, and onFinished is then not called.
            return true;
        }

		public static void Delete(string filename){
			string path = GetSavePath ();
			try{
                File.Delete(path + filename);
                // The file name doubles as a PlayerPrefs key, which is removed along with the
                // file.
                PlayerPrefs.DeleteKey(filename);
				Debug.Log("DELETED "+ path + filename);
			}catch{
				Debug.Log("Tried to delete file but it doesn't exist: " + filename);
			}
		}

		public static T Load<T>(string json){
			return JsonMapper.ToObject<T>(json);
		}

		public static T LoadFromFile<T>(string filename) {
			// Returns default(T), null for classes, when the file is missing; parse errors from
			// JsonMapper are not caught.
			T res = default(T);
			string path = GetSavePath() + filename;
			string json = LoadTextFile(path);
			
			if(json != null){
				res = BaseData.Load<T>(json);
			}
			
			return res;
		}

		/// <summary>
		/// Returns null instead of throwing for a missing file; LoadFromFile relies on this.
		/// </summary>
		public static string LoadTextFile(string path){
			if (File.Exists(path)) {
				StreamReader streamReader = new StreamReader (path);
				string json = streamReader.ReadToEnd ();
				streamReader.Close ();
				return json;
			} else {
				Debug.LogWarning("Couldn't load data (file not found): "+path);
				return null;
			}
		}

        public object LoadGenericData(string json) {
            // Parses with TinyJSON rather than LitJson and returns the result as a plain object.
            return TinyJSON.JSON.Load(json).Make<object>();
        }

        public static string GetSavePath() {
            return Application.dataPath + "/../Save/";
        }

		/// <summary>
		/// Unlike LoadTextFile, this throws when the file is missing.
		/// </summary>
		protected string LoadJsonFromFile(string filename) {
			string path = GetSavePath () + filename;
			
			StreamReader sr = new StreamReader (path);
			string json = sr.ReadToEnd ();
			sr.Close ();
			
			return json;
		}

        protected class SaveOperation {
            public string jsonString;
            public string path;
            public OnSaveFinished onFinished;

            public SaveOperation(string jsonString, string path, OnSaveFinished onFinished) {
                this.jsonString = jsonString;
                this.path = path;
                this.onFinished = onFinished;
            }

            public void doLazySave() {
                string directory = Path.GetDirectoryName(path);
                if (!Directory.Exists(directory)) {
                    Directory.CreateDirectory(directory);
                }

                StreamWriter writer;
                try {
                    writer = File.CreateText(path);
                } catch (IOException e) {

                    string error = string.Format("Can't write to '{0}', access denied: {1}", path, e.Message);
                    Debug.LogError(error);
                    return;
                }

                try {
                    writer.WriteLine(jsonString);
                } finally {
                    writer.Close();
                }
                Debug.Log("Wrote to " + path);

                // Runs on the background thread, not on Unity's main thread.
                if (onFinished != null) onFinished();
            }
        }

        public static void SaveTextureToFile(Texture2D tex, string saveAs) {
            var bytes = tex.EncodeToPNG();
            // FileMode.Create overwrites an existing file; unlike the text writers, this does not
            // create the save folder.
            var file = File.Open(GetSavePath() + saveAs, FileMode.Create);
            var binary = new BinaryWriter(file);
            try {
                binary.Write(bytes);
            } finally {
                file.Close();
            }
        }

        public static Texture2D LoadTextureFromFile(string savedImageName) {
            // LoadImage replaces the 2x2 starting size with the image's own dimensions.
            Texture2D texture = new Texture2D(2, 2);

            byte[] bytes = File.ReadAllBytes(GetSavePath() + savedImageName);
            texture.LoadImage(bytes);

            return texture;
        }
        
        public static float LoadFloat(double number) {
            return (float)number;
        }

        public static Vector3 LoadVector3(double[] vec) {
            return new Vector3((float)vec[0], (float)vec[1], (float)vec[2]);
        }

        /// <summary>
        /// Stored as doubles; LoadVector3 casts them back to float.
        /// </summary>
        public static double[] DumpVector3(Vector3 vec) {
            return new double[] { vec[0], vec[1], vec[2] };
        }

        public static Vector2 LoadVector2(double[] vec) {
            return new Vector2((float)vec[0], (float)vec[1]);
        }

        public static double[] DumpVector2(Vector2 vec) {
            return new double[] { vec[0], vec[1] };
        }

		/// <summary>
		/// Fake floats store hundredths as integers; for example, 250 gives 2.5.
		/// </summary>
		public static float ConvertFakeFloat(int fakeFloat){
			return fakeFloat / 100f;
		}

        public static Vector3 ConvertFakeVector3(int[] vec) {
            return new Vector3(vec[0], vec[1], vec[2]);
        }

        /// <summary>
        /// Puts y at 0, matching StoreFakeVector2, which keeps only x and z rounded to integers.
        /// Example: (3.6, 5, -1.2) stores as [4, -1] and converts back to (4, 0, -1).
        /// </summary>
        public static Vector3 ConvertFakeVector2(int[] vec) {
            return new Vector3(vec[0], 0f, vec[1]);
        }

        public static int[] StoreFakeVector2(Vector3 vec) {
            return new int[] { Mathf.RoundToInt(vec.x), Mathf.RoundToInt(vec.z)};
        }

        public static Color ConvertHTMLColor(string HTMLcolor) {
            return Utils.FromHTMLColor(HTMLcolor);
        }

        public static string StoreHTMLColor(Color color) {
            return Utils.ToHTMLColor(color);
        }
	}
}
