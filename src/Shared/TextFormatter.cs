using System;
using System.Text;
using System.Collections.Generic;

namespace Shared
{
	public class TextFormatter
	{
		/// <summary>
		/// Names currently being resolved through the text manager, shared across calls to stop a
		/// text that references itself from recursing.
		/// </summary>
		private static HashSet<string> _activeVariableNames = new HashSet<string>();

		//@NOTE: Variable defintion can be arrays or literal. The key and its value are two separate indexes in a params array. 
		//@NOTE: Variable names in the format string use curly braces, eg "{variableName}". 
		//@NOTE: Formatting sub strings can be defined in place, eg "{Fizz?Buzz:Buck}". The part before the colon is output if "Fizz" is true, the part after it if "Fizz" is false.
		public static string Format(string text, params object[] arguments)
		{
			string newText = text;

			int index = text.IndexOf('{');

			//@NOTE: If we have any braces in our string, let's try and format it. 
			if (index >= 0)
			{
				Dictionary<string, object> variables = new Dictionary<string, object>();

				//@NOTE: Get our variables from the arguments array. 
				for (int i = 0; i < arguments.Length - 1; i += 2) //@NOTE: Get even indexes only.
				{
					object variableName = arguments[i];

					if (variableName != null)
					{
						variables[variableName.ToString()] = arguments[i + 1];
					}
				}

				StringBuilder newString = new StringBuilder();
				int substringIndex = 0;

				while (index >= 0)
				{
					// An opening brace with no closing brace is skipped and left in the output as
					// it is.
					int substringEndIndex = text.IndexOf('}', index);

					if (substringEndIndex >= 0)
					{
						
						string variableName = text.Substring(index + 1, substringEndIndex - index - 1);
						newString.Append(text.Substring(substringIndex, index - substringIndex));
						substringIndex = substringEndIndex + 1; //@NOTE: +1 to skip the last "curly" we found, we don't want it included. 
						index += variableName.Length; //@NOTE: Its safe to assume there's a n "end curly" as we have an opening one. 

						string variableString = GetVariableString(variables, variableName);
						newString.Append(variableString);
					}

					// Nested braces are not tracked, so the first closing brace ends the name.
					index = text.IndexOf('{', index + 1); //@NOTE: +1 to skip this index, we don't want to just find it over and over. 
				}
					
				newString.Append(text.Substring(substringIndex));

				newText = newString.ToString();
			}

			return (newText);
		}

		private static string GetVariableRawValue(Dictionary<string, object> variables, string variableName)
		{
			string variableRawValue = null;

			object value = null;

			//@NOTE: Argument variables.
			if (variables.TryGetValue(variableName, out value))
			{
				variableRawValue = Convert.ToString(value); //@NOTE: A null value gives an empty string.
			}
			//@NOTE: AppText variables. But lets only resolve the string that matches this name and make sure we don't go into any infinite loops. 
			else
			{
				if (!_activeVariableNames.Contains(variableName))
				{
					_activeVariableNames.Add(variableName);
					variableRawValue = Singleton<TextManager>.Instance.getText(variableName);
					_activeVariableNames.Remove(variableName);
				}

				// An unresolved name is written back with its braces, doubled so a later
				// string.Format turns them into single braces.
				if (variableRawValue == null)
				{
					variableName = variableName.Replace("{", "{{"); //@NOTE: Escape curley braces so we don't end up in some infinite recursion loop
					variableName = variableName.Replace("}", "}}");
					variableRawValue = "{{" + variableName + "}}"; //@NOTE: We double up the braces here as its going to be a double of "StringFormat" will unescape this when we append the variableString to the text builder.
				}
			}

			return (variableRawValue);
		}

		private static string GetVariableString(Dictionary<string, object> variables, string variableName)
		{
			string variableString = null;

			int questionMarkIndex = variableName.IndexOf('?');

			//@NOTE: Boolean variable. 
			if (questionMarkIndex >= 0)
			{
				// Spaces are removed, so "a == 1" and "a==1" are read the same.
				string expressionString = variableName.Substring(0, questionMarkIndex).Replace(" ", string.Empty);

				int lastOperationIndex = expressionString.LastIndexOf('=') + 1;
				string operation = string.Empty;

				//@NOTE: Equals.
				if (lastOperationIndex > 0)
				{
					 //@NOTE: This operation includes 2 symbols,"==" or "!=". This will always be preceded by the "= symbol, if we find it. 
					if ((lastOperationIndex - 2) >= 0)
					{
						// Takes the symbol before the last '=' as the operator's first half, e.g.
						// "a>=2" gives ">=".
						operation = expressionString[lastOperationIndex - 2] + "=";
					}
				}
				else
				{
					//@NOTE: Greatan. 
					lastOperationIndex = expressionString.LastIndexOf('>') + 1;
					if (lastOperationIndex > 0)
					{
						operation = ">";
					}
					else
					{
						//@NOTE: Less than.
						lastOperationIndex = expressionString.LastIndexOf('<') + 1;
						if (lastOperationIndex > 0)
						{
							operation = "<";
						}
					}
				}

				// Each side is a variable name or a literal number, e.g. "count>1" compares the
				// count variable with 1.
				float leftOperand = GetVariableNumber(variables, expressionString.Substring(0, lastOperationIndex - operation.Length));
				float rightOperand = GetVariableNumber(variables, expressionString.Substring(lastOperationIndex));

				bool booleanResult = EvaluateBooleanExpression(leftOperand, rightOperand, operation);

				int colonIndex = variableName.IndexOf(':');
				if (colonIndex >= 0)
				{
					//@NOTE: If this boolean expression is true, jump directly to the left hand side.
					if (booleanResult)
					{
						// The branch text stands between the '?' and the ':', e.g. "x?yes:no" gives "yes".
						int leftHandSideLength = colonIndex - questionMarkIndex - 1;
						if (leftHandSideLength > 0)
						{
							//@NOTE: 1 == length of "?". 
							variableString = variableName.Substring(questionMarkIndex + 1, leftHandSideLength);
						}
						else
						{
							variableString = string.Empty;
						}
					}
					//@NOTE: This boolean expression is false, lets jump directly to the right hand side.
					else
					{
						if ((colonIndex + 1) <= variableName.Length) //@NOTE: Need to check as we may not have anything on the right hand side?
						{
							variableString = variableName.Substring(colonIndex + 1); //@NOTE: Everything after the ":" is the false branch.
						}
					}
				}
			}

			//@NOTE: Missing or otherwise normal variable value. 
			if (variableString == null)
			{
				variableString = GetVariableRawValue(variables, variableName);
			}

			return (variableString);
		}

		private static bool EvaluateBooleanExpression(float leftOperand, float rightOperand, string operation)
		{
			bool booleanResult = false;

			switch (operation)
			{
				case "==":
					booleanResult = (leftOperand == rightOperand);
					break;
				case "!=":
					booleanResult = !(leftOperand == rightOperand);
					break;
				case ">=":
					booleanResult = (leftOperand >= rightOperand);
					break;
				case "<=":
					booleanResult = (leftOperand <= rightOperand);
					break;
				case ">":
					booleanResult = (leftOperand > rightOperand);
					break;
				case "<":
					booleanResult = (leftOperand < rightOperand);
					break;
				default:
					// With no operator the whole expression is the right operand, so it is true
					// when that value is non-zero.
					booleanResult = (rightOperand != 0.0f);
					break;				
			}

			return (booleanResult);
		}

		private static float GetVariableNumber(Dictionary<string, object> variables, string variableName)
		{
			float number = 0.0f;

			object variableValue;
			if (variables.TryGetValue(variableName, out variableValue))
			{
				// Values that don't parse count as 0.
				Single.TryParse(variableValue.ToString(), out number);
			}
			else
			{
				Single.TryParse(variableName, out number);
			}

			return (number);
		}
	}
}
