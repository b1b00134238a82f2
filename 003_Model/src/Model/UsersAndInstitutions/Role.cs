/*
 * User roles; Staff and Tutor are aliases equal to Teacher (0).
 */
using System;

namespace Model.UsersAndInstitutions
{
    [Serializable]
    public enum Role
    {
        Teacher = 0,
        Student = 1,
        Admin = 2,
        Staff = Teacher, Tutor = Teacher,

    }

}
