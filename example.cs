/*
 * Prints the result of evaluating the first argument with the remaining arguments.
 */
#:project src
System.Console.WriteLine(new Eval().Evaluate(args[0], args[1..]));
