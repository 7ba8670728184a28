/*
 * Appends each exception, with a separator line and the local date and time, to one text file
 * given at construction.
 */
using System;
using System.IO;
using System.Text;
using ExceptionHandler = elmeTia.Utilities.ExceptionHandler;

namespace elmeTia.Utilities.ExceptionHandler
{
    /// <summary>
    /// Prosta klasa zpisujący wyjątek do pliku.
    /// </summary>
    public class Cl_SimpleLogToFileHandler : ExceptionHandler.I_HandleException
    {
        #region zmienne
        private string vrcFilePath;
        private Cl_ExceptionHelper vrcExceptionHelper = new Cl_ExceptionHelper();
        #endregion

        #region konstruktory
        public Cl_SimpleLogToFileHandler(string vrpFilePath)
        {
            vrcFilePath = vrpFilePath;
        }
        #endregion

        #region metody
        public void HandleException(Exception vrpException)
        {
            // FileMode.Append creates the file if it is missing and writes at its end, so entries
            // accumulate across runs; the writer uses Windows code page 1250.
            using (FileStream vrlFile = new FileStream(vrcFilePath, FileMode.Append))
            {
                StreamWriter vrlSw = new StreamWriter(vrlFile, Encoding.GetEncoding(1250));
                    
                // The body is the full text from Cl_ExceptionHelper, including every inner
                // exception.
                vrlSw.Write(String.Format("#########################\r\nDate: {0}\r\n\r\n{1}", DateTime.Now, vrcExceptionHelper.GetStringFromException(vrpException), vrpException.Message));
                   
                vrlSw.Flush();
                vrlSw.Close();
            }
        }
        #endregion
    }
}
