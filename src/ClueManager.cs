/*
 * Holds the game's rule values and the per-match question list, and fills that list either from a
 * bundled JSON file or from downloaded encrypted question files. Each download runs as a coroutine
 * and writes one slot of questionList, chosen by its grade index. LoadQuestions parses each reply,
 * retries the same URL on failure, and fires the stored callBack once every slot is non-null.
 * LoadLoadingImage creates the overlay, stores that callback, starts downloads and reports after
 * fixed waits. Random matches need LoadGrades to have filled gradesList first; challenge responses
 * use questionIds set by the caller.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Text;
using System.IO;
using System.Collections.Generic;
using Sony;
using System.Security.Cryptography;

public class ClueManager : MonoBehaviour 
{
    #region GameRules
    /// <summary>
    /// Filled lazily by Instance from a scene object named "ClueManager"; Awake keeps that object
    /// across scene loads so the cached reference stays usable.
    /// </summary>
    static ClueManager instance = null;
    public int[] question_values;
    public int time_bonus;
    public int questionsCount;
    public int lifelineCount;
    public int questionTimer;
    public int submit_timer;

    public string matchName;
    public string matchFee;
    public float           question_Typing;
    #endregion

    /// <summary>
    /// Holds one slot per grade, where null means that question has not arrived yet;
    /// CheckIfAllQuestionsAvailable relies on this.
    /// </summary>
    public List<Question> questionList = new List<Question>();
    public List<Hashtable> gradesList = new List<Hashtable>();

    public List<int> questionIds = new List<int>();
    /// <summary>
    /// Kept parallel to the grade indices so that a failed download can be retried by looking up
    /// questionURLs[gIndex].
    /// </summary>
    List<string> questionURLs = new List<string>();

    GameObject loadingImage;
    /// <summary>
    /// Set by LoadLoadingImage and set to null once it has fired, so a later arrival does not
    /// report a second time.
    /// </summary>
    Action<bool, GameObject> callBack;

    public static ClueManager Instance
    {
        get
        {
            if(instance == null)
                instance = GameObject.Find("ClueManager").GetComponent<ClueManager>();

            return instance;
        }
    }

    void Awake()
    {
        DontDestroyOnLoad(this);
    }

    public Hashtable GetData()
    {
		// Returns null when the file is missing; otherwise returns the decoded root, which is also
		// null if the root is not a JSON object.
		string filePath = Application.streamingAssetsPath + "/data.json";
        
		if(File.Exists(filePath))
        {
            // Read the json from the file into a string
            var dataStream = new StreamReader(filePath);
            string json = dataStream.ReadToEnd();
            dataStream.Close();
            // Parse the json string into a Hashtable
            var contentContainer = Sony.MiniJSON.jsonDecode(json) as Hashtable;
			return contentContainer;
		}
		return null;
	}

	public void LoadLocalQuestions()
    {
		Hashtable h = GetData();
		questionList.Clear();
		if(h != null && h.ContainsKey("questions"))
        {
			// The question array is taken as the first value the Hashtable enumerates; ContainsKey
			// only proves the "questions" key exists, so this reliably finds it when it is the
			// root's only key.
			ICollection arr = h.Values;
			ArrayList pickedArray = new ArrayList(arr);
			ArrayList questions = (ArrayList)pickedArray[0];

			// This assumes the local file holds at least ROUND_COUNT questions.
			for(int i=0;i<GameConstants.ROUND_COUNT;i++)
            {
				Hashtable qDict = (Hashtable)questions[i];

				Question q = new Question ();
				q.category_id = Convert.ToInt32 (qDict ["category_id"]);
				q.name = qDict ["name"] as string;
				q.round = qDict ["round"] as string;
				q.question_id = Convert.ToInt32 (qDict ["question_id"]);
				q.clue = qDict ["clue"] as string;
				q.lead_in = qDict ["lead_in"] as string;
				ArrayList subject = qDict ["subject"] as ArrayList;
				for (int j = 0; j < subject.Count; j++) {
					q.subject.Add (subject [j] as string);
				}
				q.order = Convert.ToInt32 (qDict ["order"]);
				q.grade = Convert.ToInt32 (qDict ["grade"]);
				ArrayList keywords = qDict ["keywords"] as ArrayList;
				for (int j = 0; j < keywords.Count; j++) {
					q.keywords.Add (keywords [j] as string);
				}
				ArrayList answers = qDict ["answers"] as ArrayList;
				for (int j = 0; j < answers.Count; j++) {
					Hashtable ansHash = answers [j] as Hashtable;
					q.answers.Add (ansHash ["text"] as string);
					// If several answers are marked correct the last one wins, and if none is,
					// correctOption stays at its default of 0.
					bool correct = Convert.ToBoolean (ansHash ["correct"]);
					if(correct){
						q.correctOption = j;
					}
				}
				questionList.Add (q);
			}
		}
	}

    #region GameParameters
    public void setGameParameters()
    {
        // One value per question position, fifteen in all; index i belongs to question i+1, so the
        // fifth question is worth 1000.
        question_values = new int[] {100,200,300,500,1000,2000,4000,8000,16000,32000,64000,125000,250000,500000,1000000};
        time_bonus = 10;
        lifelineCount = 1;
        questionTimer = 15 ;
        submit_timer = 5 ;
        question_Typing = 0.3f;
        questionsCount = GameConstants.ROUND_COUNT;
        // Resets questionList to questionsCount null slots, so this must run before any download
        // writes questionList[gIndex].
        InitialiseQuestionList();
    }

    public void InitialiseQuestionList()
    {
        questionList.Clear ();
            
        for(int i = 0; i <  questionsCount; i++)    
            questionList.Add(null);
    }

    public bool CheckIfAllQuestionsAvailable()
    {
        // A list of the right length can still be incomplete: with questionsCount 15, fifteen
        // entries where slot 7 is still null returns false.
        if(questionList.Count != questionsCount)     return false;


        for(int i = 0; i < questionList.Count; i++)
        {
             if(questionList[i] == null)  return false;
        }

        return true;
    }
    #endregion

    #region FetchingQuestions
    public bool LoadGrades()
    {
        gradesList.Clear();

        // Reads files GradeTOC1 to GradeTOC15 in the persistent Content folder. The first missing
        // or unreadable file stops the load and returns false, leaving gradesList with only the
        // tables read before it.
        for(int i = 1; i <= 15; i++)
        {
            Hashtable grade = GetGradeContent(i);
            if(grade != null)    
            {
                gradesList.Add(grade);
            }
            else    
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// A file that exists but is empty, or that decodes to null, is deleted and reported the same
    /// way as a missing file.
    /// </summary>
    Hashtable GetGradeContent(int id)
    {
         string filePath = Application.persistentDataPath + "/Content/GradeTOC" + id;

         if(File.Exists(filePath))
         {
            var dataStream = new StreamReader(filePath);
            string content = dataStream.ReadToEnd();
            dataStream.Close();
            if(!string.IsNullOrEmpty(content))
            {
                var contentContainer = (Hashtable)Sony.MiniJSON.jsonDecode(content);
                if(contentContainer != null)  
                    return contentContainer;
                else 
                {
                    File.Delete(filePath);
                }
            }
            else 
            {
                File.Delete(filePath);
            }
         }
            
         return null;
    }

    public void GetQuestions()
    {
        // Stops download coroutines left from an earlier request, so a stale reply cannot fill the
        // slots that were just cleared.
        StopAllCoroutines();
        InitialiseQuestionList();
        questionIds.Clear();

        int qIndex = 0;
        questionURLs.Clear();
        
        for(int g = 0; g < questionsCount; g++)
        {
            GetQuestionFromGrade(g, qIndex);
        }
    }

    public void LoadQuestionsForChallenge()
    {
        // Unlike GetQuestions, this does not stop running downloads. When LoadLoadingImage calls
        // it a second time, replies from the first round can therefore still fill the new slots.
        InitialiseQuestionList();
        questionURLs.Clear();

        for(int i = 0; i < questionIds.Count; i++)
        {
            GetQuestionsForChallenge(i, questionIds[i]);
        }
    }

    void GetQuestionsForChallenge(int gIndex,  int qId)
    {
		// The grade folder number is one-based, so gIndex 0 with id 57 requests file Q57.enc in
		// folder G1.
		string questionURL = "https://cdn.quiz-content.example/games/quiz/en-us/content/prod/G" + (gIndex + 1) + "/Q" + qId + ".enc";
        questionURLs.Add(questionURL);
        GetQuestion(LoadQuestions, questionURL, gIndex, 0);
    }

    void GetQuestionFromGrade(int gIndex, int qIndex)
    {
        Hashtable gradeTOC = gradesList[gIndex];
        if(gradeTOC.ContainsKey("questions"))
        {
            ArrayList values = new ArrayList(gradeTOC.Values);
            ArrayList ids = (ArrayList)values[0];
            // The random source depends on the game mode. The qIndex argument is overwritten here
            // and is only passed on for the retry.
            if(Globals.Instance.GameMode == Globals.GameModes.Skillz)
                qIndex = SkillzCrossPlatform.Random.Range(0, ids.Count);
            else
                qIndex = UnityEngine.Random.Range(0, ids.Count);
            
            int qId = System.Convert.ToInt32(ids[qIndex]);
            // Appended in grade order, because GetQuestions loops from grade 0 upward and each
            // call adds its id and URL before the coroutine yields; this keeps questionIds and
            // questionURLs aligned with gIndex.
            questionIds.Add(qId);
			string questionURL = "https://cdn.quiz-content.example/games/quiz/en-us/content/prod/G" + (gIndex + 1) + "/Q" + qId + ".enc";
			questionURLs.Add(questionURL);
            GetQuestion(LoadQuestions, questionURL, gIndex, qIndex);
        }
    }

    void LoadQuestions(bool success, string question, int gIndex, int qIndex)
    {
        if(!success)
        {
            // A failure retries the same URL immediately and with no limit, so a question that
            // keeps failing keeps being requested until the coroutines are stopped.
            GetQuestion(LoadQuestions, questionURLs[gIndex], gIndex, qIndex);
            return;
        }

        // Uses the same field mapping as LoadLocalQuestions; each result lands in the slot for its
        // grade, so replies may arrive in any order.
        Hashtable h = Sony.MiniJSON.jsonDecode(question) as Hashtable;

        Question q = new Question ();
        q.category_id = Convert.ToInt32 (h ["category_id"]);
        q.name = h ["name"] as string;
        q.round = h ["round"] as string;
        q.question_id = Convert.ToInt32 (h ["question_id"]);
        q.clue = h ["clue"] as string;
        q.lead_in = h ["lead_in"] as string;
        ArrayList subject = h ["subject"] as ArrayList;
        for (int i = 0; i < subject.Count; i++) {
            q.subject.Add (subject [i] as string);
        }
        q.order = Convert.ToInt32 (h ["order"]);
        q.grade = Convert.ToInt32 (h ["grade"]);
        ArrayList keywords = h ["keywords"] as ArrayList;
        for (int i = 0; i < keywords.Count; i++) {
            q.keywords.Add (keywords [i] as string);
        }
        ArrayList answers = h ["answers"] as ArrayList;
        for (int i = 0; i < answers.Count; i++) {
            Hashtable ansHash = answers [i] as Hashtable;
            q.answers.Add (ansHash ["text"] as string);
            bool correct = Convert.ToBoolean (ansHash ["correct"]);
            if(correct){
                q.correctOption = i;
            }
        }
        questionList[gIndex] = q;

        
        // Only the reply that completes the set fires the callback. Clearing callBack afterwards
        // makes LoadLoadingImage skip its own success report, because it checks that field.
        if(callBack != null && CheckIfAllQuestionsAvailable())
        {
            Debug.Log("Removing from LoadQuestions");
            callBack(true, loadingImage);
            callBack = null;
        }
            
    }

    public void GetQuestion(Action<bool, string, int, int> callback, string questionURL, int gIndex, int qIndex)
    {
        StartCoroutine(GetQuestionFromServer(callback, questionURL, gIndex, qIndex));
    }

    public IEnumerator GetQuestionFromServer(Action<bool, string, int, int> callback, string questionURL, int gIndex, int qIndex)
    {
        DontDestroyOnLoad(this);
        WWW www = new WWW(questionURL);
        yield return www;

        while(!www.isDone)
            yield return null;

        // A transport error and a body that no candidate key can decrypt both report failure; the
        // payload is then the error text or "{}".
        if (www.error != null) 
        {
            callback(false, www.error, gIndex, qIndex);
            www.Dispose();
        }
        else 
        {
            var decrypted = decryptQuestionFile(www.bytes);
            if (decrypted == "{}") 
            {
                callback(false, decrypted, gIndex, qIndex);
                www.Dispose();
            }
            else 
            {
                callback(true, decrypted, gIndex, qIndex);
                www.Dispose();
            }
        }
        
        yield break;
    }

    private string decryptQuestionFile(byte[] encryptedBytes) {
        // The key depends on the local date, so decryption is tried with today's key, then
        // tomorrow's, then yesterday's, which covers a device date that is one day off. An
        // exception from a wrong key, such as bad padding, is swallowed and the next key is tried.
        string[] tweaks = new string[] { "", "+", "-" };
        foreach (string tweak in tweaks) {
            try {
                string key = GetKey(tweak);
                string decrypted = OpenSSLDecrypt(encryptedBytes, key);
                if (verifyDecryption(decrypted)) {
                    return (decrypted);
                }
            } catch (Exception) { }
        }

        return ("{}");
    }

    private bool verifyDecryption(string decrypted) {
        // Decryption counts as successful when the plain text contains "category", as a question's
        // category_id key does; a wrong key that happens not to throw usually produces text
        // without it.
        return (decrypted.IndexOf("category") != -1);
    }

    private string GetKey(string tweak) {
        string KEY = "GNyIpJ2fiJ9QoXkc6GMK2mMxiw3WxRUdnbPdWx9Zf3mZ81xXMu7DtwElslXsWXwhD6IAXMjcVrbGOP9pnAhZ9wCbasdHSDyoib8XkWk19Hy0x4T8185TP5uyPIIr4muo0Y1CJT7B7k3vlxA2igpLGJmpuY5F2gq5DSjzxPDCH3HVzJ4CHZKhxSc8ksMYgDMdjmEno4gBYVSq6TBc3ySDsi0RJ2dADxBtgp3AQNImSGwLV2OrETJo8udBgaNrLWrr1lX7WmV82ooEKZcZ2G4HzE6nh1HsYT9sM8M5nHYreUjPSioX8jaJDSmBPzlpF2eu1N16kAWgjEDeJJfVVSYwpPp3Oi8qAD1KHiAsAnSgoA6bTq85mh2uaGq0x85lh8eEbGdH2YSONNElDsLKgAQgEW6jCXkuNxruIInLinUfFMC9y8xj";
        var now = DateTime.Now;
        if (tweak == "+") now = now.AddDays(1);
        if (tweak == "-") now = now.AddDays(-1);
        // m is the zero-based month, so "03" gives 2. The key is the 10 characters of KEY starting
        // at m*36, followed by the four-digit year and two-digit day of the local date, 16
        // characters in all. That gives the 16-byte AES-128 key when every character is one byte
        // in UTF-8. Month 12 reads from offset 396, so KEY must hold at least 406 characters.
        int m = Int32.Parse(now.ToString("MM")) - 1;
        
        return (KEY.Substring(m*36, 10) + now.ToString("yyyydd"));
    }

    public static string OpenSSLDecrypt(byte[] encryptedBytes, string passphrase) {
        //First is key
        var passphraseBytes = System.Text.Encoding.UTF8.GetBytes(passphrase); //UTF8 works for me, though Latin1 is what you'd think
        // The first 16 bytes of the file are the IV and the rest is ciphertext. The passphrase
        // bytes are used as the AES key as they are. Input shorter than 16 bytes throws here, and
        // decryptQuestionFile catches that.
        byte[] initialVector = new byte[16];
        Array.Copy(encryptedBytes, initialVector, 16);
        byte[] encryptedBytesActual = new byte[encryptedBytes.Length - 16];
        Array.Copy(encryptedBytes, 16, encryptedBytesActual, 0, encryptedBytes.Length - 16);
        string decrypted = DecryptStringFromBytesAes(encryptedBytesActual, passphraseBytes, initialVector);

        return (decrypted);
    }

    private static string DecryptStringFromBytesAes(byte[] cipherText, byte[] key, byte[] iv) {

        // Declare the string used to hold
        // the decrypted text.
        string plaintext = null;

        // Create an AesManaged object
        // with the specified key and IV.
        // AES-128 in CBC mode with PKCS7 padding; a key of any other length throws when it is
        // assigned.
        AesManaged aesAlg = new AesManaged {
            Mode = CipherMode.CBC, Padding = PaddingMode.PKCS7, KeySize = 16 * 8,
            BlockSize = 16 * 8, Key = key, IV = iv
        };

        // Create a decrytor to perform the stream transform.
        using (aesAlg)
        using (var decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV))
        // Create the streams used for decryption.
        using (MemoryStream msDecrypt = new MemoryStream(cipherText)) {
            // Decryption and the padding check happen as ReadToEnd pulls data through the
            // CryptoStream, so a wrong key shows up here as an exception or as garbled text.
            using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read)) {
                using (StreamReader srDecrypt = new StreamReader(csDecrypt)) {

                    // Read the decrypted bytes from the decrypting stream
                    // and place them in a string.
                    plaintext = srDecrypt.ReadToEnd();
                    srDecrypt.Close();
                }
            }
        }

        return plaintext;
    }
    #endregion

    /// <summary>
    /// A response-triggered load gets a 4 s grace period, then one retry with a 15 s wait.
    /// Whichever path finds every slot filled first reports success, and if the slots are still
    /// empty after the wait it reports failure with the loading object so the caller can destroy
    /// it; a download that finishes later then reports nothing.
    /// </summary>
    public IEnumerator LoadLoadingImage(Action<bool, GameObject> callback, bool responseClicked)
    {
        RectTransform rt = Globals.Instance.Instantiate<RectTransform>("LoadingCanvas", true);
        callBack = callback;
        loadingImage = rt.gameObject;

        if(responseClicked)
        {
            LoadQuestionsForChallenge();
            yield return new WaitForSeconds(4f);
        }

        // The check reads the field callBack but invokes the parameter callback. They hold the
        // same delegate until LoadQuestions or the failure branch below sets the field to null.
        if (ClueManager.Instance.CheckIfAllQuestionsAvailable())
        {
            if (callBack != null)   callback(true, rt.gameObject);
        }
        else
        {
            // For a non-response load the downloads start only here, with random picks from the
            // loaded grade tables.
            if(responseClicked)     LoadQuestionsForChallenge();
            else                    GetQuestions();

            yield return new WaitForSeconds(15f);
            if (CheckIfAllQuestionsAvailable())
            {
                if (callBack != null) callback(true, rt.gameObject);
            }
            else
            {
                if (callBack != null)
                {
                    callBack = null;
                    callback(false, rt.gameObject);
                }
            }
        }
    }
}
