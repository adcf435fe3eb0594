/*
 * Checks that every log event definition can be rendered to bytes with the shared resource
 * dictionary, and that the rendered bytes of selected definitions pass through the Tokenizer and
 * TextParser without throwing. Both tests fetch the dictionary through ServiceLocator.Current, so
 * a locator provider must be set before they run.
 */
using CommonDeviceInterface.LogEvent;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace CommonTest.Services.Telteren.Events
{
	[TestClass]
	public class EventDefinitionsTests
	{
		
		[TestMethod]
		public void GenerateAllEventDefs()
		{
			ResourceDictionary dictionary = ServiceLocator.Current.GetInstance<Ii18nManager>().GetResourceDictionary("SharedDictionaries_Gobal");

			// Assert.IsNotNull only fails on null, so in practice the test fails when
			// GetEventBytes or ToArray throws for a definition.
			foreach (EventDef def in LogEventDefs.GetEventDefs())
			{
				// assert that generation works, parsing of possibly empty strings is tested seperately
				Assert.IsNotNull(def.GetEventBytes(dictionary).ToArray());
			}
		}

		[TestMethod]
		public void ParseSampleMessages()
		{
			ResourceDictionary dictionary = ServiceLocator.Current.GetInstance<Ii18nManager>().GetResourceDictionary("SharedDictionaries_Gobal");

			List<EventDef> defNamesToTest = new List<EventDef>()
			{
				LogEventDefs.CC_ATG_SERVICE_CONNECTED,
				LogEventDefs.CC_BUS_ERROR,
				LogEventDefs.CC_MEMORY_ERROR,
				LogEventDefs.CC_MOBILE_APP_CONNECTED,
				LogEventDefs.CC_ATG_SERVICE_INTERFACE_ACTIVATED,
				LogEventDefs.CC_CARD_REBOOT_PLANNED,
				LogEventDefs.CC_CARD_STARTED_UP,
				LogEventDefs.CC_CARD_EVENTS_LOST,
				LogEventDefs.UM_ADC_ERROR,
				LogEventDefs.RC_CARD_ERASEIMAGE
			};

			// There are three contexts with different numbers, one of them negative, and one or
			// two strings each. Every selected definition is parsed once per context, so ten
			// definitions give thirty parses.
			List<Context> contexts = new List<Context>();
			contexts.Add(new Context(1, new[] { "2" }));
			contexts.Add(new Context(42, new[] { "4", "56" }));
			contexts.Add(new Context(-1, new[] { "2992", "122" }));

			foreach (var defToTest in defNamesToTest)
			{
				// Each definition's bytes are rendered once, and a new Tokenizer is built over
				// that same array for each context.
				byte[] context = defToTest.GetEventBytes(dictionary).ToArray();
				foreach (var localContext in contexts)
				{
					// assert nothing is thrown that does not belong to messages itself..Message Catalog contents is tested in the MessageTests
					TextParser.ParseStringExp(new Tokenizer(context), localContext);
				}
			}

		}
	}
}
