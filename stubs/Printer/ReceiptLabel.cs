// Stand-in for the Zebra printer's receipt label (IReceiptLabel) on a 72 mm printer at 8 dots per millimetre: it keeps
// its blocks in order, each text line a block below the one before, and gives their text blocks from ToReceiptMarkup.
// Only the members the app calls do work; the others are not supported.
using System;
using System.Collections.Generic;
using System.Linq;
using IxreVio.MobileCore.Interfaces.ZebraPrinting;
using IxreVio.MobileCore.Models.ZebraPrinting;

namespace Printer
{
	public class ReceiptLabel : IReceiptLabel
	{
		private int mNextYPosition;

		public List<IBlock> Blocks { get; } = new List<IBlock>();
		public int CurrentXPosition => 0;
		public PrinterInfo PrinterInfo { get; } = new PrinterInfo { DotsPerMillmeter = 8, LabelDotsPerRow = 576 };
		public int VerticalBlockSpacing => 0;

		public void Add<TBlock, TBlockInfo>(IReceiptBlockInfo<TBlock, TBlockInfo> receiptBlockInfo, BlockJustification blockJustification = BlockJustification.Left)
			where TBlock : class, IBlock where TBlockInfo : class, IBlockInfo => throw new NotSupportedException();

		public void AddMultiLineTextBlocks(List<string> textLines, ZplFont font, ZplTextJustification justification, int topPadding, int bottomPadding, BlockJustification blockJustification, bool supportBoldHtmlTags)
		{
			mNextYPosition += topPadding;
			foreach (var textLine in textLines)
			{
				var textBlock = new TextBlock(textLine, font, justification, PrinterInfo.LabelDotsPerRow) { Position = new Position(CurrentXPosition, mNextYPosition) };
				Blocks.Add(textBlock);
				mNextYPosition = textBlock.GetFollowingYPosition() + VerticalBlockSpacing;
			}
			mNextYPosition += bottomPadding;
		}

		public void AddSectionBlock<TContainedBlock, TContainedBlockInfo>(IBlockInfo sectionBlockInfo, int sectionTopPadding, BlockJustification blockJustification = BlockJustification.Left)
			where TContainedBlock : class, IBlock where TContainedBlockInfo : class, IBlockInfo => throw new NotSupportedException();

		public void Append(IReceiptLabel receiptLabel, bool includePageBreakDelineator) => throw new NotSupportedException();

		public ReceiptMarkup ToReceiptMarkup() =>
			Blocks.Select(block => block.GetReceiptMarkup()).Aggregate(new ReceiptMarkup { TextBlocks = new List<ReceiptMarkupTextBlock>() }, (markup, blockMarkup) => markup + blockMarkup);
	}

	/// <summary>One line of text in a printer font, as wide as the label.</summary>
	public class TextBlock : IBlock
	{
		private readonly ZplFont mFont;
		private readonly ZplTextJustification mJustification;
		private readonly int mMaxWidth;
		private readonly string mText;

		public TextBlock(string text, ZplFont font, ZplTextJustification justification, int maxWidth)
		{
			mText = text;
			mFont = font;
			mJustification = justification;
			mMaxWidth = maxWidth;
		}

		public Position Position { get; set; }

		public void AdjustHorizontalPosition(int xPositionOffset) => throw new NotSupportedException();
		public void AdjustVerticalPosition(int yPositionOffset) => throw new NotSupportedException();
		public void CoerceCenterJustification() => throw new NotSupportedException();
		public void CoerceRightJustification() => throw new NotSupportedException();
		public IBlock Copy<TBlock>() where TBlock : IBlock => throw new NotSupportedException();
		public int GetFollowingXPosition() => throw new NotSupportedException();
		public int GetFollowingYPosition() => Position.YPosition + GetHeight();
		public int GetHeight() => mFont.GetPrintHeight();
		public int GetWidth() => throw new NotSupportedException();
		public void Justify(BlockJustification blockJustification) => throw new NotSupportedException();
		public IBlock UpdatePosition<TBlock>(Position position) where TBlock : IBlock => throw new NotSupportedException();

		public ReceiptMarkup GetReceiptMarkup() => new ReceiptMarkup
		{
			TextBlocks = new List<ReceiptMarkupTextBlock>
			{
				new ReceiptMarkupTextBlock
				{
					XPosition = Position.XPosition,
					YPosition = Position.YPosition,
					FontType = mFont.Type,
					FontHeight = mFont.MagnifiedHeight,
					FontWidth = mFont.MagnifiedWidth,
					FontWeight = (int)mFont.Weight,
					Justification = (int)mJustification,
					MaxWidth = mMaxWidth,
					Text = mText
				}
			}
		};
	}
}
