/*
 * A WPF window in which jury members score one collection of works at a time within a section. The
 * constructor reads the section's "min-max" voting scheme and fills Colecciones through a sorter.
 * Selecting a collection lays out its works and rebuilds the jury panel: one vote box per jury
 * member, followed by zoom and slideshow controls. When a vote box loses focus, a valid value is
 * applied to every work of the collection. When the last box loses focus, the votes are shown to
 * the public if configured, and the list then advances to the next collection.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using ZenmeVel.control;
using ZenmeVel.db;
using System.Collections.Generic;
using System.IO;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using ZenmeVel.presentation;
using System.Globalization;
using System.Windows.Threading;
using System.Diagnostics;
using ZenmeVel.sorters;

namespace ZenmeVel.windows {
	/// <summary>
	/// Lógica de interacción para CollectionVotingArea.xaml
	/// </summary>
	public partial class CollectionVotingArea : Window, INotifyPropertyChanged {

		/// <summary>
		/// Vote boxes in the same order as they were added to the jury panel. Focus navigation, the
		/// public message and enabling or disabling all walk this list in that order.
		/// </summary>
		private List<Control> voteBoxes;
        private JuryVotingOperations juryOperations;
		/// <summary>
		/// The sorter last applied to Colecciones. btnResort_Click reads its concrete type to
		/// decide which ordering to switch to.
		/// </summary>
		public ICollectionSorter sorter {
			get ;
			set ;
		}

		#region Implemente INotifyPropertyChanged interface
		public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// DataContext is this window, so raising PropertyChanged here is what refreshes the
		/// bindings. The local copy keeps the null check and the call on the same delegate.
		/// </summary>
		protected void OnPropertyChanged(string name) {
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null) {
				handler(this, new PropertyChangedEventArgs(name));
			}
		}
		#endregion

		private ControlCenter myControlCenter;

		public ControlCenter MyControlCenter {
			get { return myControlCenter; }
			set { myControlCenter = value; }
		}
		private Sections section;

		public Sections Section {
			get { return section; }
			set { section = value; }
		}
		/// <summary>
		/// Index of the next work the slideshow will display. BtnSlideshow_Click resets it to 0.
		/// </summary>
		int iSlideshowPos;


		/// <summary>
		/// Slideshow timer. It is null whenever no slideshow is running.
		/// </summary>
		DispatcherTimer timer;

		private ObservableCollection<Works> _lstImagenesEnColeccion;
		public ObservableCollection<Works> lstImagenesEnColeccion {
			get { return _lstImagenesEnColeccion; }
			set {
				_lstImagenesEnColeccion = value;
				OnPropertyChanged("lstImagenesEnColeccion");
			}
		}
		private ObservableCollection<Collection> colecciones;
		public ObservableCollection<Collection> Colecciones {
			get { return colecciones; }
			set {
				colecciones = value;
				OnPropertyChanged("Colecciones");
			}
		}
		/// <summary>
		/// Per-image width in pixels. It is computed when a collection is shown and is also bound
		/// to the zoom slider.
		/// </summary>
		private int _anchoDeImagenes;
		public int anchoDeImagenes {
			get { return _anchoDeImagenes; }
			set {
				_anchoDeImagenes = value;
				OnPropertyChanged("anchoDeImagenes");
			}
		}

		/// <summary>
		/// Seconds each image stays on screen during the slideshow. It is bound to a slider limited
		/// to the range 2 to 10.
		/// </summary>
		int _duracion_slideshow = Constants.DURACION_SLIDESHOW_COLECCIONES_POR_DEFECTO;
		public int duracion_slideshow {
			get { return _duracion_slideshow; }
			set {
				_duracion_slideshow = value;
				OnPropertyChanged("duracion_slideshow");
			}
		}
		/// <summary>
		/// Static, so every instance of this window reads and writes the same list, including
		/// through the instance property below.
		/// </summary>
		public static List<JuryMember> juryMembers;
		public List<JuryMember> JuryMembers {
			get { return juryMembers; }
			set {
				juryMembers = value;
				OnPropertyChanged("JuryMembers");
			}
		}
		long totalObrasAVotar;

		public long TotalObrasAVotar {
			get { return totalObrasAVotar; }
			set {
				totalObrasAVotar = value;
				OnPropertyChanged("TotalObrasAVotar");
			}
		}

		long totalObrasVotadas;

		public long TotalObrasVotadas {
			get { return totalObrasVotadas; }
			set {
				totalObrasVotadas = value;
				OnPropertyChanged("TotalObrasVotadas");
			}
		}
		
		private enum ChangeVoteMethodType {
			None,
			Back,
			Ahead
		}
		ChangeVoteMethodType changeVoteMethod;

		ChangeVoteMethodType ChangeVoteMethod {
			get { return changeVoteMethod; }
			set { changeVoteMethod = value; }
		}

		/// <summary>
		/// Vote bounds. They start at 1 and 10 and are replaced by the section's voting scheme in
		/// the constructor.
		/// </summary>
		int _voto_minimo = 1;
		public int voto_minimo {
			get { return _voto_minimo; }
			set {
				_voto_minimo = value;
			}
		}
		int _voto_maximo = 10;
		public int voto_maximo {
			get { return _voto_maximo; }
			set {
				_voto_maximo = value;
			}
		}


		/// <summary>
		/// Section must be assigned before the scheme is parsed and the collections are sorted,
		/// because both read it. The stopwatch times the scheme parsing, the sorting and the status
		/// update, and prints the result to the console.
		/// </summary>
		public CollectionVotingArea (ControlCenter cc, Sections _section) {
			InitializeComponent();
            // Inicializo los controles de votación de jurados.
            juryOperations = new JuryVotingOperations();

			Stopwatch stopWatch = new Stopwatch();
			
			this.DataContext = this;
			Section = _section;
			MyControlCenter = cc;
			// Ajustes finales
			stopWatch.Start();
            
            get_and_parse_voting_scheme(Section.SectionId);
            resort_collections_based_on_author_id();

			UpdateVotingStatus();

			stopWatch.Stop();
			Console.WriteLine(String.Format("Ha tardado: {0}ms", stopWatch.ElapsedMilliseconds));
		}

		/// <summary>
		/// The scheme is expected in the form "min-max": "1-10" gives 1 and 10. A null scheme, a
		/// missing part or a non-numeric part falls into the catch, which restores 1 and 10 and
		/// returns false. In that case the interval label keeps whatever it showed before.
		/// </summary>
		bool get_and_parse_voting_scheme (long id_seccion) {
			bool bStatus = true;
			string scheme = null;
			try {
				Sections seccion = new Sections();
				scheme = seccion.get_voting_scheme(id_seccion);
				string[] vals = scheme.Split(new char[] { '-' });
				voto_minimo = Int32.Parse(vals[0]);
				voto_maximo = Int32.Parse(vals[1]);
				lblVoteInterval.Content = scheme;
			} catch (Exception ex) {
				Console.WriteLine("get_and_parse_voting_scheme - Error: " + ex.Message);
				bStatus = false;
				voto_maximo = 10;
				voto_minimo = 1;
			}
			return bStatus;
		}

		private void btnClose_Click (object sender, RoutedEventArgs e) {
			Close();
		}

		/// <summary>
		/// SelectedItem can be null, for example when the list is refilled.
		/// muestra_coleccion_para_votacion ignores null.
		/// </summary>
		private void lstColecciones_SelectionChanged (object sender, SelectionChangedEventArgs e) {
			ListBox elem = (ListBox)sender;
			Collection coleccionSeleccionada = (Collection)elem.SelectedItem;
			muestra_coleccion_para_votacion(coleccionSeleccionada);
		}

		private void muestra_coleccion_para_votacion (Collection coleccionSeleccionada) {

			if (coleccionSeleccionada != null) {
				// The list width, minus the border margin and a gap on both sides of each work, is
				// split equally among the works. For example, 1000 pixels with 100 taken by
				// margins gives 3 works 300 each, and that is raised to the 320 minimum.
				anchoDeImagenes = (int)((lvColeccion.ActualWidth - Constants.MARGEN_EN_BORDE - (coleccionSeleccionada.Obras.Count * Constants.MARGEN_ENTRE_OBRAS * 2)) / coleccionSeleccionada.Obras.Count);
				if (anchoDeImagenes < 320) {
					anchoDeImagenes = 320;
				}
				// Works are shown ordered by WorkId, and the same ids are printed to the console.
				lstImagenesEnColeccion = new ObservableCollection<Works>(coleccionSeleccionada.Obras.OrderBy(item => item.WorkId));
				for (int ww=0;ww< lstImagenesEnColeccion.Count;ww++) {
					Console.WriteLine("WorkId: " + lstImagenesEnColeccion[ww].WorkId.ToString());
				}
				// Passing true clears the panels, so the vote boxes are rebuilt with this
				// collection's averages. Passing false for showAlwaysVotes lets the hidden-votes
				// setting apply.
				InsertJuryMembersControlsInPanel(stpJury, coleccionSeleccionada, true, false);

				UpdateVotingStatus();
			}
		}
		
		/// <summary>
		/// Both counters are bound in the window, so setting them through the properties refreshes
		/// the displayed progress.
		/// </summary>
		private void UpdateVotingStatus () {
			TotalObrasVotadas = Section.countVotedWorksInSection();
			TotalObrasAVotar = Section.getCountWorksInSection(Section.SectionId);
		}

		/// <summary>
		/// When bClearAllVotingPanels is true the panel is emptied first, so the Count == 0 branch
		/// always rebuilds the boxes. Called with false on a filled panel, the existing boxes stay
		/// and only the zoom and slideshow controls are appended again. Each jury member
		/// contributes a name label followed by its vote box. The first box then receives focus.
		/// </summary>
		private void InsertJuryMembersControlsInPanel (StackPanel juryPanel, Collection coleccion, bool bClearAllVotingPanels, bool showAlwaysVotes) {
			Jury dbJury = new Jury();
			if (bClearAllVotingPanels) {
				clearAllVotingPanels();
			}
			// Incluir en el panel de jurados los jurados
			if (juryPanel.Children.Count == 0) {
				juryPanel.Children.Clear();
				if (voteBoxes != null) {
					voteBoxes.Clear();
				} else {
					voteBoxes = new List<Control>();
				}
				JuryMembers = dbJury.getMembers(MyControlCenter.ContestId);
				foreach (JuryMember it in JuryMembers) {
					Label labelNameJuryMember = new Label();
					// A negative average leaves the vote box empty; see createVoteBoxControls.
					double puntuacion = coleccion.averageScoreForJury(it);
					labelNameJuryMember.Content = it.Name;
					labelNameJuryMember.Margin = new Thickness(10, 2, 5, 2);
					labelNameJuryMember.Style = Application.Current.FindResource("TextoStdVotingWindow") as Style;
					Control control = createVoteBoxControls(it, puntuacion, showAlwaysVotes);
					juryPanel.Children.Add(labelNameJuryMember);
					juryPanel.Children.Add(control);
					voteBoxes.Add(control);
				}
			}

			AddAverageScoreInformation(juryPanel);

			if (voteBoxes.Count > 0) {
				voteBoxes.First().Focus();
			}
		}

		/// <summary>
		/// Each click doubles the per-image width, for example from 320 to 640.
		/// </summary>
		private void lblName_MouseDown (object sender, MouseButtonEventArgs e) {
			anchoDeImagenes *= 2;
		}

		private void clearAllVotingPanels () {
			stpJury.Children.Clear();
			stpSelectedVotes.Children.Clear();
		}
		/// <summary>
		/// Crea el control adecuado para la configuración dada
		/// </summary>
		private Control createVoteBoxControls (JuryMember jm, double averageScoreAssignedByJury, bool showAlwaysVotes) {

			// If votes are hidden and showAlwaysVotes is false, the vote goes into a masking
			// PasswordBox; otherwise into a TextBox. DataContext is the jury member, so the
			// handlers know whose vote changed. The invariant culture writes 7.5 as "7.5",
			// matching the parse in juryVote_LostFocus. The initial height of 15 is overridden to
			// 40 after the style is applied.
			Control outputControl = null;
			string strAverageScore = "";
			if (averageScoreAssignedByJury >= 0){
				strAverageScore = averageScoreAssignedByJury.ToString(CultureInfo.InvariantCulture);
			}
			if (MyControlCenter.systemConfiguration.areVotesHidden() && !showAlwaysVotes) {
				PasswordBox juryVoteBox = new PasswordBox() {
					Width = 60,
					Height = 15,
					DataContext = jm,
					Password = strAverageScore,
					HorizontalContentAlignment = HorizontalAlignment.Center
				};
				juryVoteBox.PasswordChanged += pb_PasswordChanged;
				juryVoteBox.GotKeyboardFocus += tb_GotKeyboardFocus;
				juryVoteBox.Style = Application.Current.FindResource("PasswordVotesVotingWindow") as Style;
				juryVoteBox.LostFocus += juryVote_LostFocus;
				juryVoteBox.KeyDown += tb_KeyDown;
				juryVoteBox.Height = 40;
				outputControl = juryVoteBox;
			} else {
				TextBox juryVoteBox = new TextBox() {
					Width = 60,
					Height = 15,
					DataContext = jm,
					Text = strAverageScore,
					TextAlignment = TextAlignment.Center
				};
				juryVoteBox.TextChanged += juryVote_TextChanged;
				juryVoteBox.LostFocus += juryVote_LostFocus;
				juryVoteBox.GotKeyboardFocus += tb_GotKeyboardFocus;
				juryVoteBox.GotMouseCapture += tb_GotMouseCapture;
				juryVoteBox.KeyDown += tb_KeyDown;

				juryVoteBox.Style = Application.Current.FindResource("TextBoxVotesVotingWindow") as Style;
				juryVoteBox.Height = 40;
				outputControl = juryVoteBox;
			}
			return outputControl;
		}

		/// <summary>
		/// Same validation as the TextBox path, but with true as the last argument.
		/// </summary>
		private void pb_PasswordChanged (object sender, RoutedEventArgs e) {
			PasswordBox pb = (PasswordBox)sender;

			juryOperations.validateVote(MyControlCenter, pb, voto_minimo, voto_maximo, true);
		}

		/// <summary>
		/// Selecting everything on click or focus means that typing replaces the previous vote
		/// instead of appending to it.
		/// </summary>
		private void tb_GotMouseCapture (object sender, MouseEventArgs e) {
			if (sender is TextBox) {
				((TextBox)sender).SelectAll();
			} else if (sender is PasswordBox) {
				((PasswordBox)sender).SelectAll();
			}
		}

		private void tb_GotKeyboardFocus (object sender, KeyboardFocusChangedEventArgs e) {
			if (sender is TextBox) {
				((TextBox)sender).SelectAll();
			} else if (sender is PasswordBox) {
				((PasswordBox)sender).SelectAll();
			}
		}

		/// <summary>
		/// Numeric-keypad "/" moves to the previous box; "*" or Tab moves to the next. Marking the
		/// event handled stops Tab from doing WPF's own focus traversal.
		/// </summary>
		private void tb_KeyDown (object sender, KeyEventArgs e) {
			if (e.Key == Key.Divide) {
				ChangeVoteMethod = ChangeVoteMethodType.Back;
				focusNextVote((Control)sender, -1);
				e.Handled = true;
			} else if (e.Key == Key.Multiply || e.Key == Key.Tab) {
				ChangeVoteMethod = ChangeVoteMethodType.Ahead;
				focusNextVote((Control)sender, 1);
				e.Handled = true;
			}
		}


		/// <summary>
		/// A valid value is parsed with the invariant culture (for example "8.5" becomes 8.5) and
		/// written to every work of the selected collection for this jury member. Only the last box
		/// in voteBoxes triggers the public message, and through it the move to the next
		/// collection.
		/// </summary>
		private void juryVote_LostFocus (object sender, RoutedEventArgs e) {
			bool validVote = false;
			double val = -1;
			JuryMember juryMember = (JuryMember)((Control)sender).DataContext;

			if (sender is TextBox) {
				validVote = juryOperations.validateVote(MyControlCenter, (TextBox)sender, voto_minimo, voto_maximo, false);
			} else {
				validVote = juryOperations.validateVote(MyControlCenter, (PasswordBox)sender, voto_minimo,  voto_maximo, false);
			}

			if (validVote) {
				string strVal = (sender is TextBox) ? ((TextBox)sender).Text : ((PasswordBox)sender).Password;
				if (strVal != "" && double.TryParse(strVal, NumberStyles.Number, CultureInfo.InvariantCulture, out val)) {
					if (lstColecciones.SelectedItem != null) {
						((Collection)lstColecciones.SelectedItem).updateScoresForAllWorks(juryMember, val);
					}
				}

				if (voteBoxes.Last() == sender) {
					publish_message_for_public(null, calculate_string_from_votes_in_boxes(), Constants.MS_MOSTRAR_VOTOS_AL_PUBLICO);
				}
			}
		}

		/// <summary>
		/// Wraps around: with 5 collections, index 4 becomes (4 + 1) % 5 = 0.
		/// </summary>
		private void jump_to_the_next_collection () {
			lstColecciones.SelectedIndex = (lstColecciones.SelectedIndex + 1) % lstColecciones.Items.Count;
			lstColecciones.ScrollIntoView(lstColecciones.SelectedItem);
		}

		/// <summary>
		/// Validates on every keystroke, not only when focus leaves.
		/// </summary>
		private void juryVote_TextChanged (object sender, TextChangedEventArgs e) {
			TextBox tb = (TextBox)sender;

			juryOperations.validateVote(MyControlCenter, tb, voto_minimo, voto_maximo, false);
		}

		/// <summary>
		/// Finds the sender by a linear search, then steps by delta with wrap-around. With 3 boxes,
		/// position 0 and delta -1 gives 2; position 2 and delta 1 gives 0. A sender not in the
		/// list changes nothing.
		/// </summary>
		private void focusNextVote (Control sender, int delta) {
			if (voteBoxes != null) {
				int pos = 0;
				int nextPos = 0;
				for (pos = 0; pos < voteBoxes.Count && sender != voteBoxes[pos]; pos++) ;
				if (pos < voteBoxes.Count) {
					nextPos = pos + delta;
					if (nextPos < 0) {
						nextPos = voteBoxes.Count - 1;
					} else if (nextPos > voteBoxes.Count - 1) {
						nextPos = 0;
					}
					voteBoxes[nextPos].Focus();
				}
			}
		}

		/// <summary>
		/// Selecting index 0 fires SelectionChanged, which shows the first collection as soon as
		/// the window is activated.
		/// </summary>
		private void wndCollectionVotingArea_Activated (object sender, EventArgs e) {
			if (lstColecciones.SelectedIndex == -1) {
				lstColecciones.SelectedIndex = 0;
			}
		}

        /// <summary>
        /// No sorter, or the score sorter, switches to author order; any other sorter switches to
        /// score order.
        /// </summary>
        private void btnResort_Click(object sender, RoutedEventArgs e)
        {
            if (sorter == null){
                resort_collections_based_on_author_id();
            }else{
                if (sorter.GetType() == typeof(CollectionSorterByScores)){
                    resort_collections_based_on_author_id();
                }else{
                    resort_collections_based_on_score();
                }
            }
        }

        /// <summary>
        /// The button text always names the ordering the next click will apply.
        /// </summary>
        private void resort_collections_based_on_score()
        {
            sorter = SorterBuilder.create_collection_sorter_by_scores(Section, true);
            Colecciones = sorter.sort();
            btnResort.Content = "Sort by author";
        }

        private void resort_collections_based_on_author_id()
        {
            sorter = SorterBuilder.create_collection_sorter_by_author_id(Section, true);
            Colecciones = sorter.sort();
            btnResort.Content = "Sort by score";
        }
        /// <summary>
        /// The path is built from the process's current directory, so it depends on where the
        /// program was started from.
        /// </summary>
        private void Image_MouseUp (object sender, MouseButtonEventArgs e) {
			Works obra = (Works)((Image)sender).DataContext;
			string fichero = Directory.GetCurrentDirectory() + "\\" + obra.getImageFileName();
            imageLarge.Source = new BitmapImage(new Uri(fichero, UriKind.Absolute));
			cvnImage.Visibility = Visibility.Visible;
		}

		/// <summary>
		/// A click on the enlarged image also stops a running slideshow before hiding the overlay.
		/// </summary>
		private void cvnImage_MouseUp (object sender, MouseButtonEventArgs e) {
			if (timer != null) {
				timer.Stop();
				timer = null;
			}
			cvnImage.Visibility = Visibility.Hidden;
		}

		/// <summary>
		/// Appends the zoom slider, bound to anchoDeImagenes with a range of 256 to 800. It also
		/// appends the slideshow button and a slider and label bound to duracion_slideshow. These
		/// are added after the vote boxes, so the vote boxes stay first in the panel.
		/// </summary>
		private void AddAverageScoreInformation (StackPanel juryPanel) {
			Binding binding = new Binding("Score");
			Label labelValZoom = new Label();
			Label labelValSlideshow = new Label();
			Label labelValSeconds = new Label();
			ConverterDoubleToStringWithTwoDecimals conv = new ConverterDoubleToStringWithTwoDecimals();
			Binding bindingZoom = new Binding("anchoDeImagenes");
			Binding bindingSlideshow = new Binding("duracion_slideshow");
			
			Button btnSlideshow = new Button();
			Slider slZoom = new Slider();
			Slider slSlideshow = new Slider();

			binding.Converter = conv;
			binding.Source = lstColecciones.SelectedItem;
			
			labelValZoom.Content = "Zoom: ";
			labelValZoom.Margin = new Thickness(20, 0, 20, 0);
			labelValZoom.Foreground = Brushes.White;
			labelValZoom.FontSize = Constants.FONTSIZE_TEXT_BOTTOM_VOTE_COL;

			slZoom.Minimum = 256;
			slZoom.Maximum = 800;
			slZoom.SetBinding(Slider.ValueProperty, bindingZoom);
			slZoom.Height = 20;
			slZoom.Width = 150;

			btnSlideshow.Content = "Slideshow";
			btnSlideshow.Margin = new Thickness(30, 0, 0, 10);
			btnSlideshow.Style = this.FindResource("botonSlideshowLightBox") as Style;
			btnSlideshow.Width = 128;
			btnSlideshow.Height = 30;
			btnSlideshow.Click += BtnSlideshow_Click;

			slSlideshow.Margin = new Thickness(20, 0, 0, 10);
			slSlideshow.SetBinding(Slider.ValueProperty, bindingSlideshow);
			slSlideshow.Minimum = 2;
			slSlideshow.Maximum = 10;
			slSlideshow.Height = 20;
			slSlideshow.Width = 150;

			labelValSlideshow.SetBinding(Label.ContentProperty, bindingSlideshow);
			labelValSlideshow.Margin = new Thickness(20, 0, 5, 0);
			labelValSlideshow.FontSize = Constants.FONTSIZE_TEXT_BOTTOM_VOTE_COL;
			labelValSlideshow.Foreground = Brushes.White;

			labelValSeconds.Content = "sec.";
			labelValSeconds.FontSize = Constants.FONTSIZE_TEXT_BOTTOM_VOTE_COL;
			labelValSeconds.Foreground = Brushes.White;

			juryPanel.Children.Add(labelValZoom);
			juryPanel.Children.Add(slZoom);
			juryPanel.Children.Add(btnSlideshow);
			juryPanel.Children.Add(slSlideshow);
			juryPanel.Children.Add(labelValSlideshow);
			juryPanel.Children.Add(labelValSeconds);

		}

		/// <summary>
		/// Any running slideshow is stopped first, so only one timer drives the overlay. Timer_Tick
		/// is called directly so the first image appears at once. With 3 seconds and 4 works,
		/// images appear at 0, 3, 6 and 9 seconds, and the tick at 12 seconds hides the overlay and
		/// stops.
		/// </summary>
		private void BtnSlideshow_Click (object sender, RoutedEventArgs e) {
			if (timer != null) {
				timer.Stop();
				timer = null;
			}
			iSlideshowPos = 0;
			timer = new DispatcherTimer();
			timer.Interval = new TimeSpan(0, 0, duracion_slideshow);
			timer.Tick += Timer_Tick;
			timer.Start();
			Timer_Tick(null, null);
		}

		/// <summary>
		/// Once every work has been shown, the next tick hides the overlay and discards the timer.
		/// </summary>
		private void Timer_Tick (object sender, EventArgs e) {
			if (iSlideshowPos < lstImagenesEnColeccion.Count) {
				Works obra = lstImagenesEnColeccion[iSlideshowPos];
				string fichero = Directory.GetCurrentDirectory() + "\\" + obra.getImageFileName();
                imageLarge.Source = new BitmapImage(new Uri(fichero, UriKind.Absolute));
				cvnImage.Visibility = Visibility.Visible;
                iSlideshowPos++;
			} else {
				cvnImage.Visibility = Visibility.Hidden;
				timer.Stop();
				timer = null;
			}
		}
		/// <summary>
		/// The local timer shadows the slideshow field, so the slideshow is not touched. A negative
		/// top margin equal to the list height lays the label over the works. The font size spreads
		/// the message across the width: 1200 pixels for 12 characters gives 100. The vote boxes
		/// stay disabled until To_fade_Tick runs. If public display is off, the list advances at
		/// once.
		/// </summary>
		private void publish_message_for_public (object sender, string message, int duration_in_ms) {
            if (MyControlCenter.systemConfiguration.show_votes_to_public){
				DispatcherTimer timer = new DispatcherTimer() { Interval = new TimeSpan(0, 0, 0, 0, duration_in_ms) };
				timer.Tick += To_fade_Tick;
				timer.Tag = sender;
				lblPublicMessage.Margin = new Thickness(0.0, -lvColeccion.ActualHeight, 0.0, 0.0);
				lblPublicMessage.Content = message;
				lblPublicMessage.Width = lvColeccion.ActualWidth;
				lblPublicMessage.Height = lvColeccion.ActualHeight;
				lblPublicMessage.Background = Brushes.Black;
				lblPublicMessage.Foreground = Brushes.White;
				lblPublicMessage.HorizontalContentAlignment = HorizontalAlignment.Center;
				lblPublicMessage.VerticalContentAlignment = VerticalAlignment.Center;
				lblPublicMessage.Opacity = 0.7;
				lblPublicMessage.FontSize = (message.Length > 0 && lvColeccion.ActualWidth > 0) ? lvColeccion.ActualWidth / message.Length : 14;
				lblPublicMessage.Visibility = Visibility.Visible;
				set_enable_all_vote_boxes(false);
				timer.Start();
            }else{
				jump_to_the_next_collection();
			}
		}

		/// <summary>
		/// The timer fires once: it stops itself, restores the label and the vote boxes, then moves
		/// on to the next collection.
		/// </summary>
		private void To_fade_Tick (object sender, EventArgs e) {
			((DispatcherTimer)sender).Stop();
			lblPublicMessage.Margin = new Thickness(0, 0, 0, 0);
			lblPublicMessage.Width = 0;
			lblPublicMessage.Visibility = Visibility.Collapsed;
			set_enable_all_vote_boxes(true);
			jump_to_the_next_collection();
		}

		/// <summary>
		/// Joins the box values in voteBoxes order. The separator is added only once the message is
		/// non-empty, so leading empty boxes add no separator, while later empty boxes still do.
		/// </summary>
		private string calculate_string_from_votes_in_boxes () {
			string message = "";

			foreach (Control ctrl in voteBoxes) {
				message += (message.Length > 0) ? Constants.SEPARADOR_ENTRE_VOTOS : "";
				if (ctrl is PasswordBox) {
					message += ((PasswordBox)ctrl).Password;
				} else if (ctrl is TextBox) {
					message += ((TextBox)ctrl).Text;
				}
			}
			return message;
		}

		/// <summary>
		/// Used to block voting while the public message is on screen.
		/// </summary>
		private void set_enable_all_vote_boxes (bool enabled) {
			foreach (Control it in voteBoxes) {
				it.IsEnabled = enabled;
			}
		}
	}
}
