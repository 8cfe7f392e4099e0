/*
 * Opens a Word document through Office interop and collects the distinct names written as
 * %%part.part.part%%. It searches the body text and every section's headers and footers. The
 * document is closed and Word quits in finally blocks, even on failure. Failures to start Word or
 * open the file are merged into a MultiStatus, which is thrown as a CoreException after cleanup. A
 * failure while reading the text is only logged, and the result is null.
 */
using IXTADOR.AM.Core.Runtime;

using WORD = Microsoft.Office.Interop.Word;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace IXTADOR.AM.Core.Documentation
{
  public class WordDocumentVariableReader 
  {
    public static string[] ReadVariables(string path)
    {
      // A null or empty path returns null without starting Word.
      if (string.IsNullOrEmpty(path)) return null;

      string[] variableNames = null;

      var multiStatus = new MultiStatus("IXTADOR.AM.Core.Documentation", 0, "", null);
      object missing = System.Reflection.Missing.Value;

      WORD.Document document = null;

      WORD.Application application=null;
      try
      {
        application = new WORD.ApplicationClass();

        // Passed as the twelfth argument, Visible, so the document opens without a window.
        object rangeEnd = false;
        object fileName = path;

        try
        {
          document = application.Documents.Open(ref fileName, ref missing,
            ref missing, ref missing, ref missing, ref missing, ref missing, ref missing,
            ref missing, ref missing, ref missing, ref rangeEnd, ref missing, ref missing, ref missing, ref missing);
          
          // Returning here still runs both finally blocks, so Word is shut down.
          if (document == null)
            return null;
          
          try
          {
            // A read error is only logged; variableNames stays null and nothing is thrown.
            variableNames = ReadVariables(document);
          }
          catch (System.Exception e)
          {
            DocumentationPlugin.Log(e);
          }
        }
        catch (System.Exception e)
        {
          // Code 2 marks a failure to open the document, and code 1 below marks a failure of the
          // Word application itself.
          Status status = new Status(StatusSeverities.Error, "IXTADOR.AM.Core.Documentation", 2, DocumentationPlugin.Message.Format("Export.WordDocumentError", fileName.ToString()), e);
          multiStatus.Merge(status);
        }
        finally
        {
          // The document is closed without saving. Errors while closing are ignored.
          object saveChanges = false;
          object originalFormat = WORD.WdOriginalFormat.wdOriginalDocumentFormat;
          if (document != null)
          {
            try
            {
              document.Close(ref saveChanges, ref originalFormat, ref missing);
            }
            catch (System.Exception)
            {
            }
          }
        }
      }
       catch (System.Exception e)
      {
        Status status = new Status(StatusSeverities.Error, "IXTADOR.AM.Core.Documentation", 1, DocumentationPlugin.Message.GetString("Export.WordApplicationError"), e);
        multiStatus.Merge(status);
      }

      finally
      {
        object saveChanges = false;
        object originalFormat = WORD.WdOriginalFormat.wdOriginalDocumentFormat;
        if (application != null)
        {
          try
          {
            application.Quit(ref saveChanges, ref originalFormat, ref missing);
          }
          catch (System.Exception)
          {
          }
        }
      }

      // Thrown only after Word has quit.
      if (!multiStatus.IsOK)
        throw new CoreException(multiStatus);

      return variableNames;
    }

    private static string[] ReadVariables(WORD.Document document)
    {
      List<string> variableNames=new List<string>();
      
      if (document == null) return null;
      

      string documentText = document.Content.Text;
      // Three parts separated by dots between %% markers: the first two may contain no '.' or '%',
      // the third no '%' but may contain dots. Example: "%%System.*.FileName%%" gives
      // "System.*.FileName", and "%%a.b.c.d%%" gives "a.b.c.d". "%%a.b%%" does not match.
      Regex regex = new Regex(@"%%([^\.%]+?\.[^\.%]+?\.[^%]+?)%%");

      MatchCollection matches = regex.Matches(documentText);
      foreach (Match match in matches)
      {
        // Names keep the order in which they are first found: body first, then headers, then
        // footers. Repeats are dropped.
        if (!variableNames.Contains(match.Groups[1].Value))
          variableNames.Add(match.Groups[1].Value);
      }

      // The same pattern is applied to every header and footer of each section, and their names go
      // into the shared list.
      foreach (WORD.Section section in document.Sections)
      {
        foreach (WORD.HeaderFooter headerFooter in section.Headers)
        {
          MatchCollection headerMatches = regex.Matches(headerFooter.Range.Text);
          foreach (Match match in headerMatches)
          {
            if (!variableNames.Contains(match.Groups[1].Value))
              variableNames.Add(match.Groups[1].Value);
          }
        }
        foreach (WORD.HeaderFooter headerFooter in section.Footers)
        {
          MatchCollection headerMatches = regex.Matches(headerFooter.Range.Text);
          foreach (Match match in headerMatches)
          {
            if (!variableNames.Contains(match.Groups[1].Value))
              variableNames.Add(match.Groups[1].Value);
          }
        }        
      }

      return variableNames.ToArray();
    }
  }
}
