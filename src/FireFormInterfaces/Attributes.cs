using System;

namespace FireFormInterfaces
{
    /// <summary>
    /// The form type a class serves, such as "1095-B". The host finds its classes by it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class FormTypeAttribute : Attribute
    {
        public FormTypeAttribute(string formType) => FormType = formType;

        public string FormType { get; }
    }

    /// <summary>
    /// The tax year a class serves.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class FormYearAttribute : Attribute
    {
        public FormYearAttribute(int year) => Year = year;

        public int Year { get; }
    }

    /// <summary>
    /// Marks the class that stores a form type in the database.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class DataOperationsAttribute : Attribute
    {
    }
}
