using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using LiveChartsCore.SkiaSharpView.Painting;
using SkiaSharp;
using LiveChartsCore.Drawing;

namespace LANTATO
{
}
