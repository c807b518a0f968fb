/*
 * Brings fixed-width export files up to a given year's layout by rewriting each record with blank
 * padding and, for 2017 rsfa records, a new field order. PadderFichiers picks a per-year method by
 * name through reflection, and each per-year method runs one or more rewrites. Each rewrite takes
 * the first matching file in the configured output folder, copies it to a .tmp.txt file, reads the
 * copy and overwrites the original line by line, then deletes the copy. OConf must be set before
 * any call, because every rewrite reads its folder from it.
 */
using System;
using configuration;
using System.IO;
using System.Text;
using System.Windows.Forms;



namespace traitement
{
    public class OPaddFichiers
    {
        #region attributs et Accesseurs

        /// <summary>
        /// Supplies sDirSauvOut, the folder searched for the files; while it is null every rewrite
        /// fails with an exception.
        /// </summary>
        OConfig Config;
        #region accesseurs

        public OConfig OConf { get => Config; set => Config = value; }

        #endregion
        #endregion

        #region primitive
        //------------------------------------
        //---------Primitives-------
        //------------------------------------
        public OPaddFichiers()
        {
        }

        /// <summary>
        /// sAn is appended to "Padd_" to pick the method, so "2017" runs Padd_2017; a year with no
        /// such method leaves every file untouched.
        /// </summary>
        public void PadderFichiers(string sAn)
        {
            try
            {
                // Reflection wraps any exception thrown by the called method in a
                // TargetInvocationException, so the general catch below rethrows that wrapper
                // rather than the per-year exception.
                this.GetType().InvokeMember("Padd_" + sAn, System.Reflection.BindingFlags.InvokeMethod, null, this, new object[0]);
            }
            catch (MissingMethodException)
            {
                //erreur méthode non trouvée on sort
                return;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        #endregion primitive

        /// <summary>
        /// Nothing marks a file as already padded, so each call adds the padding again to the same
        /// file.
        /// </summary>
        public void Padd_2012()
        {
            try
            {
                Tt_RSFA_2012();


                return;
            }
            catch (Exception e)
            {
                // The caught exception is carried on, with its message, under the name of this
                // method.
                throw new Exception("Padd_2012" + Environment.NewLine + e.Message, e);
            }
        }

        private void Tt_RSFA_2012()
        {
            
            StreamReader sr = null;
            StreamWriter sw = null;
            try
            {
                // Only files[0] is rewritten; when several rsfa files match, the rest keep their
                // old layout.
                string[] files = Directory.GetFiles(OConf.sDirSauvOut, "*.rsfa");
                if (files.Length == 0)
                {
                    throw new Exception("Pas de fichier définitif RSFA généré");
                }
                // The copy is the read source, so the original can be truncated and rewritten by
                // the writer opened next.
                File.Copy(files[0], files[0] + ".tmp.txt", true);
                sr = new StreamReader(files[0] + ".tmp.txt", Encoding.Default);
                // append false empties the original before writing, and both streams use the same
                // Encoding.Default so non-ASCII bytes keep their code page.
                sw = new StreamWriter(files[0], false, Encoding.Default);
                string s = string.Empty;
                while ((s = sr.ReadLine()) != null)
                {
                    // The record type letter is the ninth character; a line shorter than 9
                    // characters makes Substring throw.
                    if (s.Substring(8, 1) == "A")
                    {
                        // Type A records only gain 2 trailing blanks, e.g. a 128-character line
                        // becomes 130.
                        sw.WriteLine(s + string.Empty.PadLeft(2));
                        continue;
                    }
                    else
                    {
                        sw.WriteLine(s);
                        continue;
                    }

                }
                sr.Close();
                sw.Close();
               
                // If an exception is thrown before this point, the .tmp.txt copy stays beside the
                // original.
                File.Delete(files[0] + ".tmp.txt");
                
                return;
               
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                if (sr != null) sr.Close();
                if (sw != null) sw.Close();
            }
        }


        public void Padd_2017()
        {
            try
            {
                // ANO-ACE runs first; if it throws, the rsfa file is not touched.
                Tt_ANO_ACE_2017();
                Tt_RSFA_2017();
            }

            catch (Exception e)
            {
                throw new Exception("Padd_2017" + Environment.NewLine + e.Message, e);
            }
        }


        private void Tt_ANO_ACE_2017()
        {
            try
            {
                // Uses the same copy, overwrite and delete sequence as the rsfa rewrite.
                string[] files = Directory.GetFiles(OConf.sDirSauvOut, "*.ano-ace");
                if (files.Length == 0)
                {
                    throw new Exception("Pas de fichier définitif ANO-ACE généré");
                }
                File.Copy(files[0], files[0] + ".tmp.txt", true);

                using (StreamReader sr = new StreamReader(files[0] + ".tmp.txt", Encoding.Default))
                {
                    using (StreamWriter sw = new StreamWriter(files[0], false, Encoding.Default))
                    {
                        string s = string.Empty;
                        StringBuilder sb = new StringBuilder();
                        while ((s = sr.ReadLine()) != null)
                        {
                            // The builder is reused across lines, so it is emptied before each
                            // record.
                            sb.Remove(0,sb.Length);
                            // Lines shorter than 44 characters throw here; otherwise 17 blanks go
                            // after character 44, so a 100-character line becomes 117.
                            sb.Append(s.Substring(0, 44));
                            sb.Append(string.Empty.PadLeft(17));
                            sb.Append(s.Substring(44));
                            sw.WriteLine(sb.ToString());
                            continue;

                        }
                    }
                }

                File.Delete(files[0] + ".tmp.txt");

                return;
                
            }

            catch (Exception e)
            {
                throw new Exception("Padd_2017ANO()" + e.Message + "(" + e.StackTrace + ")");
            }
        }



        /// <summary>
        /// Every handled record gets 2 blanks after its first 8 characters, so the type letter
        /// moves from index 8 to index 10.
        /// </summary>
        private void Tt_RSFA_2017()
        {
            try
            {
                string[] files = Directory.GetFiles(OConf.sDirSauvOut, "*.rsfa");
                if (files.Length == 0)
                {
                    throw new Exception("Pas de fichier définitif RSFA généré");
                }
                    File.Copy(files[0], files[0] + ".tmp.txt", true);

                using (StreamReader sr = new StreamReader(files[0] + ".tmp.txt", Encoding.Default))
                {
                    using (StreamWriter sw = new StreamWriter(files[0], false, Encoding.Default))
                    {
                        String s = string.Empty;
                        StringBuilder sb = new StringBuilder();
                        while ((s = sr.ReadLine()) != null)
                        {
                            sb.Remove(0, sb.Length);
                            // The type letter picks the layout; all cases except L also swap the
                            // field that starts at 13 with the block after it.
                            switch (s.Substring(8, 1))
                            {
                                case "A":
                                    // Output for A: 0-7 as is, blanks 8-9, 10-14 from input 8-12,
                                    // 15-32 from 19-36, 33-38 from 13-18, 39-55 from 37-53, then
                                    // blank fields of 2, 1, 1 and 32 characters before the tail.
                                    // That adds 38 characters, so a 128-character input becomes
                                    // 166 wide; the input needs at least 128 characters.
                                    sb.Append(s.Substring(0, 8));
                                    sb.Append(string.Empty.PadLeft(2));
                                    sb.Append(s.Substring(8, 5));
                                    sb.Append(s.Substring(19, 18));
                                    sb.Append(s.Substring(13, 6));
                                    sb.Append(s.Substring(37, 17));
                                    sb.Append(string.Empty.PadLeft(2));
                                    sb.Append(s.Substring(54, 2));
                                    sb.Append(string.Empty.PadLeft(1));
                                    sb.Append(s.Substring(56, 68));
                                    sb.Append(string.Empty.PadLeft(1));
                                    sb.Append(s.Substring(124, 4));
                                    sb.Append(string.Empty.PadLeft(32));
                                    sb.Append(s.Substring(128));

                                    break;

                                case "B":
                                    // B needs at least 112 input characters. The 5 characters at
                                    // 107 move ahead of the 43 at 64, and nothing after 112 is
                                    // copied, so the output is always 130 characters.
                                    sb.Append(s.Substring(0, 8));
                                    sb.Append(string.Empty.PadLeft(2));
                                    sb.Append(s.Substring(8, 5));
                                    sb.Append(s.Substring(24, 18));
                                    sb.Append(s.Substring(13, 11));
                                    sb.Append(s.Substring(42, 22));
                                    sb.Append(string.Empty.PadLeft(1));
                                    sb.Append(s.Substring(107, 5));
                                    sb.Append(s.Substring(64, 43));
                                    sb.Append(string.Empty.PadLeft(15));

                                    break;

                                case "C":
                                    // C needs at least 107 characters and gains 13 blanks: 2 near
                                    // the start and 11 after the 65-character block.
                                    sb.Append(s.Substring(0, 8));
                                    sb.Append(string.Empty.PadLeft(2));
                                    sb.Append(s.Substring(8, 5));
                                    sb.Append(s.Substring(24, 18));
                                    sb.Append(s.Substring(13, 11));
                                    sb.Append(s.Substring(42, 65));
                                    sb.Append(string.Empty.PadLeft(11));
                                    sb.Append(s.Substring(107));

                                    break;
                                case "M":
                                case "H":
                                case "P":
                                    // M, H and P only add 2 blanks and swap the 11 characters at
                                    // 13 with the 18 at 24, keeping the rest from 42.
                                    sb.Append(s.Substring(0, 8));
                                    sb.Append(string.Empty.PadLeft(2));
                                    sb.Append(s.Substring(8, 5));
                                    sb.Append(s.Substring(24, 18));
                                    sb.Append(s.Substring(13, 11));
                                    sb.Append(s.Substring(42));

                                    break;
                                case "L":
                                    // L keeps its content in order after the 2 inserted blanks.
                                    sb.Append(s.Substring(0, 8));
                                    sb.Append(string.Empty.PadLeft(2));
                                    sb.Append(s.Substring(8));
                                    break;

                            }
                            sw.WriteLine(sb.ToString());
                            continue;


                        }
                    }
                }

                File.Delete(files[0] + ".tmp.txt");
                return;
            }

            catch (Exception e)
            {
                // The message combines the method label, the original message and its stack trace,
                // because no inner exception is attached.
                throw new Exception("Padd_2017RSF()" + e.Message + "(" + e.StackTrace + ")");
            }
        }
    }


}
