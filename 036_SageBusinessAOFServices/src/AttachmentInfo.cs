/*
 * Holds a file name and its last-modified time, both set once by the constructor and read back
 * through getters. An empty name with DateTime.MinValue stands for a file that was not found.
 */
using System;

namespace Sage.Business.AOF.Services  
{
    public class AttachmentInfo
    {
        private string           _fileName;
        private DateTime        _fileModifiedDateTime;

        public AttachmentInfo(string fileName, DateTime fileDateTime)
        {
            _fileName = fileName;
            _fileModifiedDateTime = fileDateTime;
        }

        public DateTime FileModifiedDateTime
        {
            get
            {
                return _fileModifiedDateTime;
            }
        }

        public string FileName
        {
            get
            {
                return _fileName;
            }
        }
    }
}
