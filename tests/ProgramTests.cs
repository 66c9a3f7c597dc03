/*
 * Runs the Program samples with Console output captured, then checks both the text each one writes
 * and any exception that escapes it. Every test goes through Run, which swaps Console.Out for a
 * StringWriter, catches whatever the sample throws, and restores the original writer afterwards.
 * Handled samples are looked up by name through reflection, and Main is reached as the assembly's
 * entry point.
 */
using System;
using System.IO;
using Xunit;

namespace ExceptionHandlerSample.Tests
{
    // One class, so the tests that capture the shared Console output never run at the same time.
    public class ProgramTests
    {
        /// <summary>
        /// Returns the text written so far even when the sample throws, so a test can check output
        /// produced before an exception escaped; a null Thrown means the sample returned normally.
        /// </summary>
        static (string Output, Exception Thrown) Run(Action sample)
        {
            TextWriter console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                sample();
                return (output.ToString(), null);
            }
            catch (Exception ex)
            {
                return (output.ToString(), ex);
            }
            finally
            {
                // Restoring the writer in finally keeps a throwing sample from leaving later tests
                // writing into this test's StringWriter.
                Console.SetOut(console);
            }
        }

        [Theory]
        [InlineData(nameof(Program.FilterNoException), "No exception")]
        [InlineData(nameof(Program.FilterHit2), "My exception")]
        [InlineData(nameof(Program.FilterHit), "IOException")]
        [InlineData(nameof(Program.ManyHandlers), "Exception 1Finally 1Exception 2Finally 2")]
        public void HandledSampleWritesItsHandlersAndThrowsNothing(string sample, string expected)
        {
            // GetMethod with no binding flags finds only public methods, and Invoke(null, null)
            // needs a static method with no parameters; an exception from the sample would arrive
            // wrapped in TargetInvocationException and still fail Assert.Null.
            var (output, thrown) = Run(() => typeof(Program).GetMethod(sample).Invoke(null, null));

            Assert.Equal(expected, output);
            Assert.Null(thrown);
        }

        [Fact]
        public void RethrowWritesFinallyThenTheExceptionLeavesTheWrapper()
        {
            var (output, thrown) = Run(Program.RethrowWrapper);

            Assert.Equal("In finally", output);
            Assert.Equal(typeof(Exception), thrown.GetType());
            Assert.Equal("s", thrown.Message);
        }

        [Fact]
        public void FilterNotHitWritesNothingAndTheIOExceptionEscapes()
        {
            var (output, thrown) = Run(Program.FilterNotHit);

            Assert.Equal("", output);
            Assert.Equal(typeof(IOException), thrown.GetType());
        }

        [Fact]
        public void ThrowThroughFinallyWritesFinallyWithItsArgumentThenTheExceptionEscapes()
        {
            var (output, thrown) = Run(() => Program.ThrowThroughFinally("Q"));

            Assert.Equal("Finally Q", output);
            Assert.Equal(typeof(Exception), thrown.GetType());
        }

        [Fact]
        public void MainRunsEverySampleOnItsOwnLineAndGoesOnPastEscapingExceptions()
        {
            var (output, thrown) = Run(() => typeof(Program).Assembly.EntryPoint.Invoke(null, new object[] { new[] { "A", "B" } }));

            Assert.Null(thrown);
            // The final empty entry is there because the output ends with a newline, so splitting
            // leaves an empty string after it.
            Assert.Equal(new[]
            {
                "In finally -> Exception: s",
                "No exception",
                " -> IOException: I/O error occurred.",
                "My exception",
                "IOException",
                "Exception 1Finally 1Exception 2Finally 2",
                "Finally A -> Exception: Exception of type 'System.Exception' was thrown.",
                "Finally B -> Exception: Exception of type 'System.Exception' was thrown.",
                "",
            }, output.Split(Environment.NewLine));
        }
    }
}
