using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Runtime.Validation;
using Xunit;

namespace CaldaVex.Core.Tests.Common
{
    public sealed class RuntimeValidationTests
    {
        private enum Code
        {
            Empty,
            TooLong
        }

        [Fact]
        public void ValidatorReportsTheErrorsOfEveryRuleInRuleOrder()
        {
            var validator = new DataValidator<string, Code>(new IValidationRule<string, Code>[] { new Rule(s => s.Length > 3, Code.TooLong), new Rule(s => s.Trim().Length == 0, Code.Empty) });

            Assert.Equal(new[] { "TooLong", "Empty" }, validator.Validate("     ").Select(e => e.ErrorCode.ToString()));
            Assert.Empty(validator.Validate("ab"));
        }

        [Fact]
        public void AssertDataValidThrowsOnlyWhenARuleFails()
        {
            var validator = new DataValidator<string, Code>(new IValidationRule<string, Code>[] { new Rule(s => s.Length == 0, Code.Empty) });

            ValidityAssertionHelper.AssertDataValid(validator, "x", "name");
            Assert.True(ValidityAssertionHelper.IsDataValid(validator, "x"));

            var exception = Assert.Throws<ValidationException<Code>>(() => ValidityAssertionHelper.AssertDataValid(validator, string.Empty, "name"));
            Assert.Contains("Empty", exception.Message);
            Assert.False(ValidityAssertionHelper.IsDataValid(validator, string.Empty));
        }

        private sealed class Rule : IValidationRule<string, Code>
        {
            private readonly System.Func<string, bool> fails;
            private readonly Code code;

            public Rule(System.Func<string, bool> fails, Code code)
            {
                this.fails = fails;
                this.code = code;
            }

            public IEnumerable<ValidationError<Code>> Validate(string data)
            {
                return fails(data) ? new[] { new ValidationError<Code>(code, code + " failed.") } : Enumerable.Empty<ValidationError<Code>>();
            }
        }
    }
}
