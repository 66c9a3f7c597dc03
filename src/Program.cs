/*
 * Runs a fixed series of small try/catch/finally samples, then one more for each command-line
 * argument, each through Run so that it prints on one console line. Run catches anything that
 * escapes a sample and adds the exception's type name and message, so a thrown sample still ends
 * with a newline. The samples share no state, and their order only sets the order of the output
 * lines.
 */
using System;
using System.IO;

namespace ExceptionHandlerSample
{
    class Program
    {
        static void Main(string[] args)
        {
            // The order of this array is the order of the output lines.
            Action[] samples = { RethrowWrapper, FilterNoException, FilterNotHit, FilterHit2, FilterHit, ManyHandlers };
            foreach (Action sample in samples)
                Run(sample);
            // Each argument becomes a label, so for "a" the line starts "Finally a -> Exception:",
            // because the finally writes before Run's catch sees the exception.
            foreach (string arg in args)
                Run(() => ThrowThroughFinally(arg));
        }

        /// <summary>
        /// Runs one sample on its own line; an exception that leaves it is written after its output.
        /// </summary>
        static void Run(Action sample)
        {
            try
            {
                sample();
            }
            catch (Exception ex)
            {
                Console.Write(" -> " + ex.GetType().Name + ": " + ex.Message);
            }
            Console.WriteLine();
        }


        public class MyException : Exception
        {
            /// <summary>
            /// Puts "My Message. " in front of the base message, and FilterHit2 recognises this
            /// type by that "My " text.
            /// </summary>
            public override string Message { get { return "My Message. " + base.Message; } }
        }

        public static void RethrowWrapper()
        {
            Rethrow();
        }

        public static void Rethrow()
        {
            // There is no catch here, so the finally writes and the exception goes on to Run,
            // giving "In finally -> Exception: s".
            try
            {
                throw new Exception("s");
            }
            finally
            {
                Console.Write("In finally");
            }
        }

        public static void FilterNoException()
        {
            try
            {
                Console.Write("No exception");
            }
            catch (IOException)
            {
                Console.Write("IOException");
            }
        }

        public static void FilterNotHit()
        {
            try
            {
                // FileNotFoundException derives from IOException, not the other way round, so the
                // handler below does not match and the exception reaches Run.
                throw new IOException();
            }
            catch (FileNotFoundException)
            {
                Console.Write("Not hit");
            }
        }

        public static void FilterHit2()
        {
            try
            {
                throw new MyException();
            }
            catch (IOException)
            {
                Console.Write("Not hit");
            }
            catch (Exception ex)
            {
                // The IOException clause is skipped because MyException derives only from
                // Exception, and this check relies on the overridden Message.
                if (ex.Message.Contains("My "))
                    Console.Write("My exception");
            }
        }

        public static void FilterHit()
        {
            try
            {
                // Clauses are tried in order and the first match wins, so the
                // FileNotFoundException clause is passed over and the IOException clause writes.
                throw new IOException();
            }
            catch (FileNotFoundException)
            {
                Console.Write("Not hit");
            }
            catch (IOException)
            {
                Console.Write("IOException");
            }
        }

        public static void ManyHandlers()
        {
            // The IOException skips the FileNotFoundException clause and is caught by the general
            // one before each finally runs, so the line reads "Exception 1Finally 1Exception
            // 2Finally 2".
            try
            {
                throw new IOException();
            }
            catch (FileNotFoundException)
            {
                Console.Write("FileNotFoundException 1");
            }
            catch (Exception)
            {
                Console.Write("Exception 1");
            }
            finally
            {
                Console.Write("Finally 1");
            }

            try
            {
                throw new Exception();
            }
            catch (Exception)
            {
                Console.Write("Exception 2");
            }
            finally
            {
                Console.Write("Finally 2");
            }
        }

        public static void ThrowThroughFinally(string label)
        {
            try
            {
                throw new Exception();
            }
            finally
            {
                Console.Write("Finally " + label);
            }
        }

    }
}
