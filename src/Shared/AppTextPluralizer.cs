/*
 * Chooses the singular or plural word for one argument slot from another slot's value, writing the
 * choice into the format array in place before AppText formats it.
 */
namespace Shared
{
	public class AppTextPluralizer
	{
		private int _wordIndex;
		private int _numberIndex;
		private string _singularForm;
		private string _pluralForm;

		public AppTextPluralizer(int wordIndex, int numberIndex, string singularForm, string pluralForm)
		{
			_wordIndex = wordIndex;
			_numberIndex = numberIndex;
			_singularForm = singularForm;
			_pluralForm = pluralForm;
		}

		public void pluralize(object[] formatArguments)
		{
			string number = formatArguments[_numberIndex].ToString();
			
			// Only a value whose text is exactly "1" picks the singular form; 0, 2, -1 and "01"
			// all get the plural.
			if (number == "1")
			{
				formatArguments[_wordIndex] = _singularForm;
			}
			else
			{
				formatArguments[_wordIndex] = _pluralForm;
			}
		}
	}
}
