/*
 * Extracts translatable strings from a DOCX file into a target holder, and later writes a
 * localized copy of that file. scan walks the core and custom properties, the six header and
 * footer variants, picture descriptions, tables and body paragraphs, and records each string under
 * a context key through target.addStringRow. build walks the same parts of the source document in
 * the same way and rebuilds the same keys. For each key it asks target.findTranslation for the
 * given language and writes any non-empty result into a copy of the file. A key that scan recorded
 * is therefore exactly what build looks up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;
using Dortabex.GeneralScanner;
using Dortabex.ScannerLogger;
using Novacode;
using System.IO;

namespace DocxScanner
{
    [ComVisible(false)]
    class ScannerWorker
    {
        /// <summary>
        /// Holds the scanned rows and the options that give the source file name and the
        /// per-language output file name.
        /// </summary>
        private TargetHolder target;
        private ScannerLogger logger;

        public ScannerWorker(TargetHolder target, ScannerLogger logger)
        {
            this.target = target;
            this.logger = logger;
        }

        /// <summary>
        /// Builds a run's key from its paragraph and run positions. For example, base
        /// "Headers.first.", paragraph 2 and run 0 give "Headers.first.Para[2].Text[0]", and body
        /// text with base "" gives "Para[0].Text[3]".
        /// </summary>
        private string compileParaContext(string baseContext, int paraIndex, int textIndex)
        {
            return baseContext + "Para[" + paraIndex + "].Text[" + textIndex + "]";
        }
        
        /// <summary>
        /// Records every formatted text run of every paragraph, keyed by its position, so build can
        /// find the same run again by index.
        /// </summary>
        private void scanParagraphs(List<Paragraph> paragraphs, string baseContext)
        {
            int y = 0;
	    int t;

	    foreach (Paragraph p in paragraphs)
	    {
		// Run numbering restarts for each paragraph, so a key identifies a run only together with
		// its paragraph index.
		t = 0;
		try
		{
		    foreach (FormattedText ft in p.MagicText)
		    {
			string context = compileParaContext(baseContext, y, t);
			target.addStringRow(context, ft.text);

			t++;
		    }
		}
		catch (Exception e)
		{
		    // A failure skips the rest of this paragraph's runs and logs the key of the run that
		    // failed. The paragraph index below still advances.
		    logger.newEvent(MlEventType.etError, "Can not read text with context \"" + compileParaContext(baseContext, y, t) + "\".\n" + e.Message);
		}
		// Incrementing outside the try keeps later paragraph indexes equal to the ones build
		// computes.
		y++;		
	    }
        }

	/// <summary>
	/// Reads runs from the source paragraphs but edits the output paragraph at the same index. This
	/// relies on the output file being a byte copy of the source, so that positions line up.
	/// </summary>
	private void buildParagraphs(List<Paragraph> origParagraphs, List<Paragraph> outParagraphs, string baseContext, string language)
	{
	    int y = 0;
	    int t;
	    
	    foreach (Paragraph origP in origParagraphs)
	    {
		t = 0;
		foreach (FormattedText ft in origP.MagicText)
		{
		    string context = compileParaContext(baseContext, y, t);

		    string tr_text = target.findTranslation(context, language);
		    // An empty translation counts as missing, so the copied source text stays in place.
		    if (tr_text == null || tr_text == "")
		    {
			logger.newEvent(MlEventType.etWarning, "Can not find row with context \"" + context + "\". try to rescan project.");
		    }
		    else
		    {
			// Replaces the run's source text inside the matching output paragraph, passing the
			// run's own formatting for both the new text and the matched text.
			outParagraphs[y].ReplaceText(ft.text, tr_text, false, RegexOptions.None, ft.formatting, ft.formatting);
		    }

		    t++;
		}		    
	    
		y++;
	    }
	}
	
        /// <summary>
        /// Copies the source file to the localized path, loads that copy and overwrites
        /// translatable strings in it while reading keys and source text from the separately loaded
        /// original.
        /// </summary>
        public void build(string language)
        {
    	    if (!File.Exists(target.getOptions().getFileName()))
            {
	    	logger.newEvent(MlEventType.etError, "File " + target.getOptions().getFileName() + " doesn't exists.");
		return;
	    }
	    
            String filename = target.getOptions().getFileName();
            
            DocX doc = DocX.Load(filename);
            String filenameOut = target.getOptions().getLocalizedFileName(language);
	    // Creates the output folder first, so File.Copy does not fail on a new language path.
	    Directory.CreateDirectory(Path.GetDirectoryName(filenameOut));
            File.Copy(filename, filenameOut, true);

	    if (!File.Exists(filenameOut))
	    {
		logger.newEvent(MlEventType.etWarning, "Can not write output file: " + filenameOut);
		return;
	    }
	    
	    DocX outDoc = null;
	    try
	    {
		outDoc = DocX.Load(filenameOut);
	    }
	    catch (Exception e)
	    {
	        logger.newEvent(MlEventType.etError, "Can not load document from file: " + filenameOut + "\n" + e.Message);
		return;
	    }
	
            // Заменяем свойства документа
	    foreach (KeyValuePair<string, string> pair in doc.CoreProperties)
	    {
    		String context = "CoreProperties." + pair.Key;
	        String tr_text = target.findTranslation(context, language);

	        if (tr_text == null || tr_text == "")
	        {
	    	    logger.newEvent(MlEventType.etWarning, "Can not find row with context \"" + context + "\". try to rescan project.");
		}
		else
		{
		    outDoc.CoreProperties[pair.Key] = tr_text;
		}
	    }

            // Заменяем свойства документа
	    foreach (KeyValuePair<string, CustomProperty> pair in doc.CustomProperties)
	    {
	        string s;
	        try
                {
                    // Custom properties whose value is not a string fail this cast and are
                    // skipped, matching scan, which records only string values.
                    s = (String)pair.Value.Value;
                }
                catch
                {
                    continue;
                }

		String context = "CustomProperties." + pair.Key + "." + pair.Value.Name;
	        String tr_text = target.findTranslation(context, language);

	        if (tr_text == null || tr_text == "")
	        {
	    	    logger.newEvent(MlEventType.etWarning, "Can not find row with context \"" + context + "\". try to rescan project.");
		}
		else
		{
		    // The property is removed and then added again under the same name with the translated
		    // string as its value.
		    outDoc.CustomProperties.Remove(pair.Key);
	
		    outDoc.AddCustomProperty(new CustomProperty(pair.Value.Name, tr_text));
		}
	    }	

	    // page Headers

	    if (doc.Headers.first != null)
	    {
		// outDoc.Headers.first is used without a null check because the copy has the same headers
		// as doc.
		buildParagraphs(doc.Headers.first.Paragraphs, outDoc.Headers.first.Paragraphs, "Headers.first.", language);
	    }
	
	    if (doc.Headers.odd != null)
	    {
		buildParagraphs(doc.Headers.odd.Paragraphs, outDoc.Headers.odd.Paragraphs, "Headers.odd.", language);
	    }
	
	    if (doc.Headers.even != null)
	    {
		buildParagraphs(doc.Headers.even.Paragraphs, outDoc.Headers.even.Paragraphs, "Headers.even.", language);
	    }

	    // page Footers

	    if (doc.Footers.first != null)
	    {
		buildParagraphs(doc.Footers.first.Paragraphs, outDoc.Footers.first.Paragraphs, "Footers.first.", language);
	    }
	
	    if (doc.Footers.odd != null)
	    {
		buildParagraphs(doc.Footers.odd.Paragraphs, outDoc.Footers.odd.Paragraphs, "Footers.odd.", language);
	    }
	
	    if (doc.Footers.even != null)
	    {
		buildParagraphs(doc.Footers.even.Paragraphs, outDoc.Footers.even.Paragraphs, "Footers.even.", language);
	    }
	    
	    foreach (Picture p in doc.Pictures)
	    {
	    	String context = "Pictures." + p.Name + ".Description";
	        String tr_text = target.findTranslation(context, language);

	        if (tr_text == null || tr_text == "")
	        {
	    	    logger.newEvent(MlEventType.etWarning, "Can not find row with context \"" + context + "\". try to rescan project.");
		}
		else
		{
		    // The output picture is picked by position, as the output paragraphs are.
		    outDoc.Pictures[doc.Pictures.IndexOf(p)].Description = tr_text;
		}
	    }

	    foreach (Table t in doc.Tables)
	    {
		// Tables come before the text paragraphs, as in scan, and use the same "Tables[<index>]." contexts.
		buildParagraphs(t.Paragraphs, outDoc.Tables[doc.Tables.IndexOf(t)].Paragraphs, "Tables[" + t.Index + "].", language);
	    }

	    // text paragraphs

	    buildParagraphs(doc.Paragraphs, outDoc.Paragraphs, "", language);

	
	    logger.newEvent(MlEventType.etInfo, "Write localized document to file: " + filenameOut);

            // Saves to filenameOut, the path outDoc was loaded from. The source file is only read.
            outDoc.Save();
        }

        /// <summary>
        /// Returns the holder's XML after recording all rows, or "" when the file is missing or
        /// cannot be loaded.
        /// </summary>
        public string scan()
        {
    	    if (!File.Exists(target.getOptions().getFileName()))
            {
	    	logger.newEvent(MlEventType.etError, "File " + target.getOptions().getFileName() + " doesn't exists.");
		return "";
	    }
	    
            String filename = target.getOptions().getFileName();
	    
	    DocX doc = null;
	    
	    try
	    {
	        doc = DocX.Load(filename);
	    }
	    catch (Exception e)
	    {
	        logger.newEvent(MlEventType.etError, "Can not load document from file: " + filename + "\n" + e.Message);
		return "";
	    }
	
            // Свойства документа, которые нужно перевести
	    foreach (KeyValuePair<string, string> pair in doc.CoreProperties)
	    {
	    	String context = "CoreProperties." + pair.Key;
	        target.addStringRow(context, pair.Value);
	    }

            // Пользовательские свойства документа
	    foreach (KeyValuePair<string, CustomProperty> pair in doc.CustomProperties)
	    {
	    	String context = "CustomProperties." + pair.Key + "." + pair.Value.Name;
	        string s;
	        try
                {
                    // A non-string value throws here before addStringRow is called, so no row is
                    // added for it.
                    s = (String)pair.Value.Value;
                    target.addStringRow(context, s);
                }
                catch
                {
                    continue;
                }
	    }
	    // page Headers

	    if (doc.Headers.first != null)
	    {
		scanParagraphs(doc.Headers.first.Paragraphs, "Headers.first.");
	    }

	    
	    if (doc.Headers.odd != null)
	    {
		scanParagraphs(doc.Headers.odd.Paragraphs, "Headers.odd.");
	    }
	    
	    if (doc.Headers.even != null)
	    {
		scanParagraphs(doc.Headers.even.Paragraphs, "Headers.even.");
	    }

	    // page Footers

	    if (doc.Footers.first != null)
	    {
		scanParagraphs(doc.Footers.first.Paragraphs, "Footers.first.");
	    }
	
	    if (doc.Footers.odd != null)
	    {
		scanParagraphs(doc.Footers.odd.Paragraphs, "Footers.odd.");
	    }
	    
	    if (doc.Footers.even != null)
	    {
		scanParagraphs(doc.Footers.even.Paragraphs, "Footers.even.");
	    }
	
	    foreach (Picture p in doc.Pictures)
	    {
	    	String context = "Pictures." + p.Name + ".Description";
	        target.addStringRow(context, p.Description);
	    }

	    foreach (Table t in doc.Tables)
	    {
		// The table's Index is used in the key. build uses the same "Tables[" + t.Index + "]."
		// form, so its lookups match.
		string baseContext = "Tables[" + t.Index + "].";
		scanParagraphs(t.Paragraphs, baseContext);
	    }
	    
	    scanParagraphs(doc.Paragraphs, "");
	    
            // The result is the holder's XML, so rows already in the holder before this scan are
            // included.
            return target.OuterXml;
        }
    }
}
