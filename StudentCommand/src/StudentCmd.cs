/*
 * Holds one student command's fields in a serializable value type, so each assignment or argument
 * pass copies the whole record.
 */
using System;
using DataAccessLayer;

namespace StudentCommand
{
    [Serializable]
    public struct StudentCmd
    {
        public int SC_Num;
        public string SC_StudentNumber;
        public Guid SC_SolutionID;
        public Guid SC_QuestionID;
        public string SC_Destination;
        public string SC_CommandName;
        public string SC_CommandArgument;
        public int SC_Finished;
    }
}
