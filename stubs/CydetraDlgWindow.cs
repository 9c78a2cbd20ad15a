/*
 * Stand-in for the dialog base window of the net.melvavan desktop controls library, which no
 * package registry serves. The settings dialog uses only members that WPF's Window already has,
 * so this adds none of its own.
 */
using System.Windows;

namespace net.melvavan.UI.Desktop.Controls;

public class CydetraDlgWindow : Window
{
}
