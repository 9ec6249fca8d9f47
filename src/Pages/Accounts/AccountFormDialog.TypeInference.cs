/*
 * Generic helpers that add a MudTextField<T> or MudSelectItem<T> to a render tree without the
 * caller naming T, because C# infers it from the value, the For expression or the ValueChanged
 * callback. Every CreateMudTextField_N forwards to the private TextField, which opens the
 * component, sets its attributes and closes it. The numbered variants differ only in whether they
 * accept a For expression. CreateMudSelectItem_8 sets nothing but Value, and every int argument is
 * a sequence number chosen by the caller.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace __Blazor.BlazorCRM.Pages.Accounts.AccountFormDialog
{
    /// <summary>The generic helpers that the Razor compiler's output in AccountFormDialog.cs calls.</summary>
    internal static class TypeInference
    {
        /// <summary>
        /// Variants 0 to 3 take a For expression and pass it through, so the field gets a For
        /// attribute at sequence s3.
        /// </summary>
        public static void CreateMudTextField_0<T>(RenderTreeBuilder builder, int seq, int s0, string label, int s1, Variant variant, int s2, Margin margin, int s3, Expression<Func<T>> @for, int s4, T value, int s5, EventCallback<T> valueChanged)
            => TextField(builder, seq, s0, label, s1, variant, s2, margin, s3, @for, s4, value, s5, valueChanged);
        public static void CreateMudTextField_1<T>(RenderTreeBuilder builder, int seq, int s0, string label, int s1, Variant variant, int s2, Margin margin, int s3, Expression<Func<T>> @for, int s4, T value, int s5, EventCallback<T> valueChanged)
            => TextField(builder, seq, s0, label, s1, variant, s2, margin, s3, @for, s4, value, s5, valueChanged);
        public static void CreateMudTextField_2<T>(RenderTreeBuilder builder, int seq, int s0, string label, int s1, Variant variant, int s2, Margin margin, int s3, Expression<Func<T>> @for, int s4, T value, int s5, EventCallback<T> valueChanged)
            => TextField(builder, seq, s0, label, s1, variant, s2, margin, s3, @for, s4, value, s5, valueChanged);
        public static void CreateMudTextField_3<T>(RenderTreeBuilder builder, int seq, int s0, string label, int s1, Variant variant, int s2, Margin margin, int s3, Expression<Func<T>> @for, int s4, T value, int s5, EventCallback<T> valueChanged)
            => TextField(builder, seq, s0, label, s1, variant, s2, margin, s3, @for, s4, value, s5, valueChanged);
        /// <summary>
        /// Variants 4 to 12 have no For parameter and pass 0 and null in its place. The null makes
        /// TextField skip the For attribute, so the 0 is never used. The number 8 goes to
        /// CreateMudSelectItem_8, not to a text field.
        /// </summary>
        public static void CreateMudTextField_4<T>(RenderTreeBuilder builder, int seq, int s0, string label, int s1, Variant variant, int s2, Margin margin, int s4, T value, int s5, EventCallback<T> valueChanged)
            => TextField(builder, seq, s0, label, s1, variant, s2, margin, 0, null, s4, value, s5, valueChanged);
        public static void CreateMudTextField_5<T>(RenderTreeBuilder builder, int seq, int s0, string label, int s1, Variant variant, int s2, Margin margin, int s4, T value, int s5, EventCallback<T> valueChanged)
            => TextField(builder, seq, s0, label, s1, variant, s2, margin, 0, null, s4, value, s5, valueChanged);
        public static void CreateMudTextField_6<T>(RenderTreeBuilder builder, int seq, int s0, string label, int s1, Variant variant, int s2, Margin margin, int s4, T value, int s5, EventCallback<T> valueChanged)
            => TextField(builder, seq, s0, label, s1, variant, s2, margin, 0, null, s4, value, s5, valueChanged);
        public static void CreateMudTextField_7<T>(RenderTreeBuilder builder, int seq, int s0, string label, int s1, Variant variant, int s2, Margin margin, int s4, T value, int s5, EventCallback<T> valueChanged)
            => TextField(builder, seq, s0, label, s1, variant, s2, margin, 0, null, s4, value, s5, valueChanged);
        public static void CreateMudTextField_9<T>(RenderTreeBuilder builder, int seq, int s0, string label, int s1, Variant variant, int s2, Margin margin, int s4, T value, int s5, EventCallback<T> valueChanged)
            => TextField(builder, seq, s0, label, s1, variant, s2, margin, 0, null, s4, value, s5, valueChanged);
        public static void CreateMudTextField_10<T>(RenderTreeBuilder builder, int seq, int s0, string label, int s1, Variant variant, int s2, Margin margin, int s4, T value, int s5, EventCallback<T> valueChanged)
            => TextField(builder, seq, s0, label, s1, variant, s2, margin, 0, null, s4, value, s5, valueChanged);
        public static void CreateMudTextField_11<T>(RenderTreeBuilder builder, int seq, int s0, string label, int s1, Variant variant, int s2, Margin margin, int s4, T value, int s5, EventCallback<T> valueChanged)
            => TextField(builder, seq, s0, label, s1, variant, s2, margin, 0, null, s4, value, s5, valueChanged);
        public static void CreateMudTextField_12<T>(RenderTreeBuilder builder, int seq, int s0, string label, int s1, Variant variant, int s2, Margin margin, int s4, T value, int s5, EventCallback<T> valueChanged)
            => TextField(builder, seq, s0, label, s1, variant, s2, margin, 0, null, s4, value, s5, valueChanged);

        /// <summary>
        /// Opens a MudSelectItem&lt;T&gt; at seq with only Value set; T comes from the value
        /// argument, so passing a string yields a MudSelectItem&lt;string&gt;.
        /// </summary>
        public static void CreateMudSelectItem_8<T>(RenderTreeBuilder builder, int seq, int s0, T value)
        {
            builder.OpenComponent<MudSelectItem<T>>(seq);
            builder.AddAttribute(s0, "Value", value);
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds one MudTextField&lt;T&gt;, adding each attribute at its own caller-given sequence
        /// number. The renderer matches frames between renders by those numbers, so a caller must
        /// pass the same numbers on every render of the same field.
        /// </summary>
        private static void TextField<T>(RenderTreeBuilder builder, int seq, int s0, string label, int s1, Variant variant, int s2, Margin margin, int s3, Expression<Func<T>> @for, int s4, T value, int s5, EventCallback<T> valueChanged)
        {
            builder.OpenComponent<MudTextField<T>>(seq);
            builder.AddAttribute(s0, "Label", label);
            builder.AddAttribute(s1, "Variant", variant);
            builder.AddAttribute(s2, "Margin", margin);
            // For is added only when an expression is given. When it is null, nothing is written
            // at s3, and the other numbers stay distinct.
            if (@for != null)
            {
                builder.AddAttribute(s3, "For", @for);
            }
            // Value and ValueChanged together form the two-way binding: the field shows value and
            // reports each edit through valueChanged.
            builder.AddAttribute(s4, "Value", value);
            builder.AddAttribute(s5, "ValueChanged", valueChanged);
            // Pairs with the OpenComponent at the top; every attribute has to be added before this
            // call.
            builder.CloseComponent();
        }
    }
}
