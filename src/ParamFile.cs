/*
 * Holds settings in a dictionary keyed by upper-cased keyword and loads them from a file in the
 * user's application data folder. Reading treats each line as "key = value // comment" and merges
 * it through Update, so file values overwrite defaults already added. If the file is missing, the
 * current dictionary is written to create it. Because the constructor reads at once, defaults
 * meant to be written must be added before ReadParamFile is called, which the constructor skips
 * for an empty name.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace PrisaVel
{
    public class ParamFile
    {
        /// <summary>
        /// Empty until ReadParamFile builds the full path; PutParamFile needs that path.
        /// </summary>
        private string m_FileName = "";
        internal Dictionary<string, IniParam> dic = new Dictionary<string, IniParam>();


        public ParamFile(string FileName)
        {
            if (FileName.Length > 0)
                ReadParamFile(FileName);
        }

        public void ReadParamFile(string FileName)
        {
            m_FileName = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
            // For example, "app.ini" becomes the application data folder followed by "\app.ini".
            m_FileName = m_FileName + "\\" + FileName;

            // Any failure while reading or creating the file is swallowed, and lines merged before
            // the failure stay in the dictionary.
            try
            {
                if (File.Exists(m_FileName))
                {
                    using (StreamReader reader = new StreamReader(m_FileName))
                    {
                        while (!reader.EndOfStream)
                        {
                            string line = reader.ReadLine();
                            // Everything from the first "//" onward is the comment, kept with its
                            // slashes, so a value cannot contain "//".
                            int pos = line.IndexOf("//");

                            string Comment = "";
                            string CommandText = line;
                            if (pos >= 0)
                            {
                                CommandText = line.Substring(0, pos);
                                Comment = line.Substring(pos);
                            }

                            // For example, "speed = 12 //fast" gives key SPEED, value "12" and
                            // comment "//fast". Only the first two pieces are used, so "A = b = c"
                            // keeps "b", and lines without '=' are skipped.
                            string[] cs = CommandText.Split('=');
                            if (cs.Length > 1)
                            {
                                Update(cs[0].Trim().ToUpper(), cs[1].Trim(), Comment);
                            }
                        }
                    }
                }
                else
                    //파일이 없기 때문에 파일을 출력하도록 한다.
                    PutParamFile();
            }
            catch (Exception)
            {
            }
        }

        //파일을 작성하다.
        public void PutParamFile()
        {
            using (StreamWriter writer = new StreamWriter(m_FileName))
            {
                foreach (KeyValuePair<string, IniParam> pair in dic)
                {
                    // Slashes are removed from the comment before " //" is written, so a comment
                    // read as "//fast" is written back as " //fast" rather than doubling the
                    // slashes. The file is overwritten in dictionary order.
                    writer.WriteLine(pair.Value.KeyWord + " = " + pair.Value.m_Value + " //" + pair.Value.Comment.Replace("//",""));
                }
            }
        }

        // add
        // keyword, Defalut Value, Comment
        public void Add(string key, string value, string Comment)
        {
            IniParam Para = new IniParam(key, value, Comment);
            Add(Para);
        }

        public void Add(IniParam pk)
        {
            // Add throws on a keyword that is already present; Update adds or overwrites instead.
            if (!dic.ContainsKey(pk.KeyWord))
            {
                dic.Add(pk.KeyWord, pk);
            }
            else
            {
                // 키값이 중복
                throw new Exception("Already has key " + pk.KeyWord);
            }
        }

        // 추가 및 업데이트
        public void Update(string key, bool value, string Comment)
        {
            IniParam Para = new IniParam(key, value, Comment);
            Update(Para);
        }

        public void Update(string key, string value, string Comment)
        {
            IniParam Para = new IniParam(key, value, Comment);
            Update(Para);
        }

        public void Update(IniParam pk)
        {
            if (!dic.ContainsKey(pk.KeyWord))
            {
                Add(pk);
            }
            else
            {
                // Changes the stored object in place, so IniParam references already handed out
                // see the new value.
                dic[pk.KeyWord].KeyWord = pk.KeyWord;
                dic[pk.KeyWord].Value = pk.Value;
                dic[pk.KeyWord].Comment = pk.Comment;
            }
        }

        //기존 IniMngr.cs의 Getting 함수를 그대로 사용할 수 있도록 한다.
        public string GetValue(string key)
        {
            // Missing keys give an empty string; the lookup does not upper-case the key, so a
            // lower-case key is not found.
            if (this.ContainsKey(key))
            {
                return this[key].Value;
            }

            return "";
        }

        public IniParam this[string Key]
        {
            // Throws KeyNotFoundException for a keyword that is not present.
            get { return dic[Key]; }
        }

        public bool ContainsKey(string Key)
        {
            return dic.ContainsKey(Key);
        }

        public void Remove(string key)
        {
            dic.Remove(key);
        }
    }
    
}
