/*
 * Checks three helpers the splash and later screens rely on. SecInt and SecFloat keep their values
 * through casts and arithmetic; DataString swaps placeholders and falls back to the key;
 * ColorTagMaker turns colour keys into NGUI hex tags. The two tests that make Unity objects boot
 * the engine on the logo scene first.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The rules the splash and every later screen rest on: secure values, strings, colour tags.</summary>
	public class FoundationTests
	{
		[Fact]
		public void SecureValuesRoundTripAndDoArithmetic()
		{
			Boot.Engine("0_logo");
			SecInt.MakeDefault();
			SecFloat.MakeDefault();

			SecInt coin = 0;
			Assert.Equal(0, (int)coin);
			coin = 100;
			// Arithmetic goes out to int and back: 100 + 30 gives 130, and -= 31 then leaves 99.
			coin = (SecInt)((int)coin + 30);
			Assert.Equal(130, (int)coin);
			coin -= 31;
			Assert.Equal(99, (int)coin);

			SecFloat rate = 100.5f;
			rate = (SecFloat)((float)rate + 30.568f);
			// Compared to three decimals, since 100.5 + 30.568 is not exact in float.
			Assert.Equal(131.068f, (float)rate, 3);
		}

		[Fact]
		public void DataStringLooksUpReplacesAndFallsBack()
		{
			DataString.list = new Dictionary<string, string> {
				{ "GOLD", "<>A<> gold for <>B<>" },
				{ "LINES", "one<>L<>two< >L<>three<L>four" },
			};

			Assert.Equal("12 gold for Leon", DataString.Get("GOLD", "<>A<>", "12", "<>B<>", "Leon"));
			// A missing key gives back the key followed by its arguments, joined by spaces, with
			// nothing replaced.
			Assert.Equal("MISSING <>A<> 3", DataString.Get("MISSING", "<>A<>", 3));
			Assert.Equal("MISSING", DataString.Get("MISSING"));
			// Each of the three marker forms becomes a newline.
			Assert.Equal("one\ntwo\nthree\nfour", DataString.GetLineFeed(DataString.Get("LINES")));

			DataString.list = null;
			// With no table loaded, Get returns the key itself.
			Assert.Equal("GOLD", DataString.Get("GOLD"));
		}

		[Fact]
		public void ColorTagsBecomeNguiHexTags()
		{
			Boot.Engine("0_logo");
			ColorTagMaker maker = new GameObject("tags").AddComponent<ColorTagMaker>();
			maker.ColorTagKey.Add("#r");
			maker.ColorTagColor.Add(Color.red);
			maker.ColorTagKey.Add("");
			maker.ColorTagColor.Add(Color.white);

			// "#r" opens the red hex tag and "[-]" closes it; the literal backslash-n after the
			// bar becomes a real newline.
			Assert.Equal("[FF0000]Hi[-]\nthere", maker.TransHexToTag("#rHi|\\nthere"));
		}
	}
}
