// Stand-in for the host framework's validation attributes, read by NotifyModel.
using System;

namespace DALMELIO.Framework
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public abstract class ValidatorAttribute : Attribute
    {
        public string ItemName { get; set; }

        public abstract string Validate(object value);
    }

    public class RequiredAttribute : ValidatorAttribute
    {
        public override string Validate(object value) => throw new NotImplementedException();
    }

    public class MaxLengthAttribute : ValidatorAttribute
    {
        public MaxLengthAttribute(int length) { Length = length; }

        public int Length { get; }

        public override string Validate(object value) => throw new NotImplementedException();
    }

    public class MinLengthAttribute : ValidatorAttribute
    {
        public MinLengthAttribute(int length) { Length = length; }

        public int Length { get; }

        public override string Validate(object value) => throw new NotImplementedException();
    }

    public class DecimalNumAttribute : ValidatorAttribute
    {
        public int IntegerPart { get; set; }

        public int DecimalPart { get; set; }

        public override string Validate(object value) => throw new NotImplementedException();
    }

    public class CompareAttribute : ValidatorAttribute
    {
        public decimal? GreaterThan { get; set; }

        public decimal? LessEqual { get; set; }

        public override string Validate(object value) => throw new NotImplementedException();
    }

    public class IDCardNOValidatedAttribute : ValidatorAttribute
    {
        public override string Validate(object value) => throw new NotImplementedException();
    }
}
