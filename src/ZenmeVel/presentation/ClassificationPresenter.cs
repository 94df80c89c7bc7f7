/*
 * Builds a scrollable WPF classification view for one section. It shows a block of section prizes,
 * where consecutive works by the same author share one heading and a horizontal row of thumbnails,
 * followed by a block of work prizes with one bordered item per work. insertClassification is the
 * entry point and replaces whatever the given container held. Hovering a section-prize thumbnail
 * fills one shared panel with that author's other works in the section and moves it into the
 * hovered row. Leaving the row detaches and clears that panel, and clicking a thumbnail raises
 * PrizedImageClickedHandler with the work stored in the image's DataContext.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using ZenmeVel.control;
using ZenmeVel.db;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Input;

namespace ZenmeVel.presentation
{
    class ClassificationPresenter
    {
        /// <summary>
        /// The single "other works" panel, reused across hovers; its DataContext holds the author
        /// id it was last built for, so it is only rebuilt when the author changes.
        /// </summary>
        StackPanel otherImagesOfAuthor = null;
        /// <summary>
        /// The row that currently contains the shared panel; it is kept so the panel can be removed
        /// before being added to another row, because a WPF element can have only one logical
        /// parent.
        /// </summary>
        StackPanel lastLocationOfOtherImagesOfAuthor = null;
        ControlCenter myControlCenter;
        Sections section;

        /// <summary>
        /// Subscribers receive the presenter and the work bound to the clicked thumbnail.
        /// </summary>
        public delegate void PrizedImageClicked(ClassificationPresenter sender, Works wk);
        public event PrizedImageClicked PrizedImageClickedHandler;

        /// <summary>
        /// Raises the click event only when a handler is subscribed; prizedImage_MouseUp is the
        /// only caller.
        /// </summary>
        protected void onPrizeImageClicked(Works wk)
        {
            if(PrizedImageClickedHandler != null)
            {
                PrizedImageClickedHandler(this, wk);
            }
        }

        public ControlCenter MyControlCenter
        {
            get { return myControlCenter; }
            set { myControlCenter = value; }
        }

        public Sections Section
        {
            get { return section; }
            set { section = value; }
        }


        /// <summary>
        /// Section must be set before insertClassification runs, since both insert methods and the
        /// hover panel query it.
        /// </summary>
        public ClassificationPresenter(ControlCenter _cc, Sections _section)
        {
            MyControlCenter = _cc;
            this.Section = _section;
            
        }

        /// <summary>
        /// Section prizes are added before work prizes, so they appear first in the white vertical
        /// panel; each call builds the whole view again from fresh queries on Section.
        /// </summary>
        public void insertClassification(Panel container)
        {
            //  Creamos el panel principal.
            StackPanel  principal = new StackPanel();
            principal.Orientation = Orientation.Vertical;
            principal.Background = Brushes.White;

            //  Insertamos los premios a seccion.
            this.insertSectionPrizes(principal);

            //  Insertamos los premios a obras.
            this.insertWorkPrizes(principal);

            // Clearing first leaves the container holding only the new ScrollViewer, so calling
            // this again does not stack a second view.
            container.Children.Clear();

            ScrollViewer ScrollV = new ScrollViewer();
            ScrollV.Content = principal;
            ScrollV.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
            container.Children.Add(ScrollV);
        }

        /// <summary>
        /// Produces "Name Surname, Country" from the work's author, with a space between the names
        /// and a comma before the country.
        /// </summary>
        private string selectAuthorInfo(Works wk)
        {
            return wk.Author.Name + " " + wk.Author.Surname + ", " + wk.Author.Country;
        }

        /// <summary>
        /// Inserts the section prizes.
        /// </summary>
        /// <param name="container">The container.</param>
        private void insertSectionPrizes(Panel container)
        {
            StackPanel principalSectionPrizes = new StackPanel();
            StackPanel panelOfCurrentAutor = null;
            StackPanel groupOfWorks = null;
            // The -1 start value makes the first work open a new author group, since a real author
            // id is compared against it.
            long lastAutorId = -1;
            
            // Grouping below compares each work only with the previous one, so an author whose
            // works are not consecutive in this list gets one group per run.
            List<Works> list_of_works_with_prize_to_sections = Section.listWorksWithPrizeToSections(PrizeType.Section);

            principalSectionPrizes.Orientation = Orientation.Vertical;

            Label titleOfTypes = new Label();
            titleOfTypes.Content = "Prize to sections";
            titleOfTypes.Style = titleOfTypes.FindResource("typeOfPrizeTitleInClassification") as Style;
            principalSectionPrizes.Children.Add(titleOfTypes);

            foreach (Works wk in list_of_works_with_prize_to_sections)
            {
                {
                    // A new run of works by one author gets a heading with the prize name and
                    // author, plus an empty horizontal row; later works in the same run go into
                    // that row and reuse the heading even if their PrizeIdReceived differs.
                    if(lastAutorId != wk.AutorId)
                    {
                        Label lbl_prize_title = new Label();
                        Label lbl_prize_author = new Label();

                        panelOfCurrentAutor = new StackPanel();

                        Prize prize = new Prize(wk.PrizeIdReceived);
                        panelOfCurrentAutor.Orientation = Orientation.Vertical;

                        lbl_prize_title.Content = prize.Name;
                        lbl_prize_title.Style = lbl_prize_title.FindResource("prizeNameInClassification") as Style;
                        panelOfCurrentAutor.Children.Add(lbl_prize_title);

                        lbl_prize_author.Content = selectAuthorInfo(wk);
                        lbl_prize_author.Style = lbl_prize_author.FindResource("authorInfoInClassification") as Style;
                        panelOfCurrentAutor.Children.Add(lbl_prize_author);

                        groupOfWorks = new StackPanel();
                        groupOfWorks.Orientation = Orientation.Horizontal;
                        groupOfWorks.HorizontalAlignment = HorizontalAlignment.Center;
                        // Leaving this row removes the other-works panel that a hover on one of
                        // its thumbnails inserted.
                        groupOfWorks.MouseLeave += groupOfWorks_MouseLeave;
                        panelOfCurrentAutor.Children.Add(groupOfWorks);
                        principalSectionPrizes.Children.Add(panelOfCurrentAutor);

                        lastAutorId = wk.AutorId;
                    }

                    //  Creamos el panel que contendrá la obra y el título.
                    StackPanel itemPanel = new StackPanel();

                    //  Creamos el control label donde irá el título de la obra.
                    Label _workTitle = new Label();

                    itemPanel.Orientation = Orientation.Vertical;
                    _workTitle.Content = wk.Title;
                    _workTitle.Style = _workTitle.FindResource("workTitleInClassification") as Style;

                    //  Seleccionamos 1a imagen según tipo de archivo.
                    Image img = new Image();
                    BitmapImage btm = new BitmapImage();

                    btm.BeginInit();
                    // The thumbnail path from getThumbnailFileName("") is resolved as a relative
                    // URI.
                    btm.UriSource = new Uri(wk.getThumbnailFileName(""), UriKind.Relative);
                    btm.EndInit();

                    img.Stretch = Stretch.None;
                    img.Source = btm;
                    // With Stretch.None and the size set to the bitmap's pixel size, each
                    // thumbnail is shown at its native size.
                    img.Width = btm.PixelWidth;
                    img.Height = btm.PixelHeight;
                    img.MouseUp += prizedImage_MouseUp;
                    img.MouseEnter += prizedImage_MouseEnter;
                    // The handlers read the work back from DataContext, so this must be set on
                    // every thumbnail.
                    img.DataContext = wk;

                    img.Margin = new Thickness(5);

                    //  Establecemos la obra como primer item.
                    itemPanel.Children.Add(img);
                    itemPanel.Children.Add(_workTitle);

                    // getGroupStackPanel relies on this exact nesting: Image inside itemPanel,
                    // inside this Border, inside groupOfWorks.
                    Border bord = new Border();
                    bord.BorderThickness = new Thickness(0);
                    bord.BorderBrush = Brushes.Red;
                    bord.Child = itemPanel;

                    //  Añadimos el item.
                    groupOfWorks.Children.Add(bord);

                }
                
            }

            container.Children.Add(principalSectionPrizes);

        }

        /// <summary>
        /// Only section-prize thumbnails subscribe to this handler, so getGroupStackPanel always
        /// receives an image with the nesting it expects.
        /// </summary>
        private void prizedImage_MouseEnter(object sender, MouseEventArgs e)
        {
            Image img = (Image)sender;
            Works wk = (Works)img.DataContext;

            // True only when the panel was rebuilt for a different author; hovering another
            // thumbnail of the same author leaves the panel where it is.
            if(fillWithOtherImagesNotPrizedOfAutor(wk, ref otherImagesOfAuthor))
            {
                if (lastLocationOfOtherImagesOfAuthor != null)
                {
                    // The panel is detached from its old row first, because adding an element that
                    // already has a logical parent throws in WPF.
                    lastLocationOfOtherImagesOfAuthor.Children.Remove(otherImagesOfAuthor);
                    lastLocationOfOtherImagesOfAuthor = null;
                }

                StackPanel groupOfImages = getGroupStackPanel(img);
                groupOfImages.Children.Add(otherImagesOfAuthor);
                lastLocationOfOtherImagesOfAuthor = groupOfImages;
            }


        }


        /// <summary>
        /// Climbs three parents, Image to itemPanel to Border to the horizontal row, so it only
        /// fits thumbnails built by insertSectionPrizes.
        /// </summary>
        private StackPanel getGroupStackPanel(Image imgOn)
        {
            return (StackPanel)((Border)((StackPanel)imgOn.Parent).Parent).Parent;

        }


        /// <summary>
        /// The ref parameter is the shared field. The panel is created on first use, and the method
        /// returns false without changes when the panel already shows this author. Otherwise it
        /// rebuilds the panel as a title label above a horizontal row of work panels, each holding
        /// a title, a score line and a thumbnail.
        /// </summary>
        private bool fillWithOtherImagesNotPrizedOfAutor(Works wk, ref StackPanel otherImagesOfAuthor)
        {
           
            Label myWorksInSomeColl = new Label();
            StackPanel otherImgsOfAuthor = new StackPanel();
            bool notAlreadyVisibleOtherImgs = true;

            if(otherImagesOfAuthor == null)
            {
                otherImagesOfAuthor = new StackPanel();
                otherImagesOfAuthor.Orientation = Orientation.Horizontal;
            }
            
            // The DataContext is the boxed long set below; the type test also covers a newly
            // created panel whose DataContext is still null.
            if (otherImagesOfAuthor.DataContext != null && otherImagesOfAuthor.DataContext is long && (long)otherImagesOfAuthor.DataContext == wk.AutorId)
            {
                notAlreadyVisibleOtherImgs = false;
            
            }

            if(notAlreadyVisibleOtherImgs)
            {
                otherImagesOfAuthor.Children.Clear();
                // The panel becomes vertical so the title sits above the row of works, replacing
                // the horizontal orientation given at creation.
                otherImagesOfAuthor.Orientation = Orientation.Vertical;
                otherImagesOfAuthor.Background = Brushes.Gray;
                otherImagesOfAuthor.DataContext = wk.AutorId;

              
                otherImgsOfAuthor.Orientation = Orientation.Horizontal;
                otherImgsOfAuthor.HorizontalAlignment = HorizontalAlignment.Center;

                myWorksInSomeColl.Content = "Other works of the same author";
                myWorksInSomeColl.Style = myWorksInSomeColl.FindResource("panelTitleInOtherWorksOfAutor") as Style;

                otherImagesOfAuthor.Children.Add(myWorksInSomeColl);
                otherImagesOfAuthor.Children.Add(otherImgsOfAuthor);

                // Each work returned for the author within the current section gets one panel in
                // the row.
                foreach (Works otherWork in wk.getWorksOfTheSameAuthor(Section.SectionId, true))
                {

                    StackPanel workPanel = new StackPanel();
                    Label lbl_otherWorkTitle = new Label();
                    Label lbl_otherWorkBaseResult = new Label();

                    workPanel.Orientation = Orientation.Vertical;
                    workPanel.Style = workPanel.FindResource("workPanelOtherWorksOfAuthor") as Style;

                    lbl_otherWorkTitle.Content = otherWork.Title;
                    lbl_otherWorkTitle.Style = lbl_otherWorkTitle.FindResource("workTitleInOtherWorksOfAuthor") as Style;

                    // "#0.00" keeps at least one integer digit and two decimals, e.g. 7.5 gives
                    // "Score: 7.50" and 0.125 gives "Score: 0.13".
                    lbl_otherWorkBaseResult.Content = "Score: " + otherWork.Score.ToString("#0.00");

                    // A Selected value of 0 appends the note, e.g. "Score: 7.50 Not selected".
                    if (otherWork.Selected == 0)
                    {
                        lbl_otherWorkBaseResult.Content += " Not selected";
                    }


                    lbl_otherWorkBaseResult.Style = lbl_otherWorkBaseResult.FindResource("workTitleInOtherWorksOfAuthor") as Style;

                    //  Seleccionamos 1a imagen según tipo de archivo.
                    Image img = new Image();
                    BitmapImage btm = new BitmapImage();

                    btm.BeginInit();
                    btm.UriSource = new Uri(otherWork.getThumbnailFileName(""), UriKind.Relative);
                    btm.EndInit();

                    img.Stretch = Stretch.None;
                    img.Source = btm;
                    img.Width = btm.PixelWidth;
                    img.Height = btm.PixelHeight;
                    // These thumbnails raise the same click event but have no MouseEnter handler,
                    // so hovering them does not open a nested panel.
                    img.MouseUp += prizedImage_MouseUp;

                    img.DataContext = otherWork;

                    workPanel.Children.Add(lbl_otherWorkTitle);
                    workPanel.Children.Add(lbl_otherWorkBaseResult);
                    workPanel.Children.Add(img);

                    otherImgsOfAuthor.Children.Add(workPanel);
                }
            }

            return notAlreadyVisibleOtherImgs;

        }

        /// <summary>
        /// Detaches the shared panel from its row, clears it and sets the field to null through
        /// ref, so the next hover builds a fresh panel.
        /// </summary>
        private void cleanOtherImagesNotPrizedOfAutor(ref StackPanel otherImagesOfAuthor)
        {
          
            if (lastLocationOfOtherImagesOfAuthor != null)
            {
                lastLocationOfOtherImagesOfAuthor.Children.Remove(otherImagesOfAuthor);
                lastLocationOfOtherImagesOfAuthor = null;
            }

            if (otherImagesOfAuthor != null)
            {
                otherImagesOfAuthor.Children.Clear();
                otherImagesOfAuthor = null;
            }

        }

        /// <summary>
        /// Adds one bordered vertical item per work-prize work, holding the prize name, author,
        /// thumbnail and title; there is no grouping by author and no hover panel here.
        /// </summary>
        private void insertWorkPrizes(Panel container)
        {
            StackPanel principalWorkPrizes = new StackPanel();
            Label titleOfTypes = new Label();

            principalWorkPrizes.Orientation = Orientation.Vertical;

            // The same query as the section block, but filtered by PrizeType.Work.
            List<Works> list_of_works_with_prize_to_works = Section.listWorksWithPrizeToSections(PrizeType.Work);

            titleOfTypes.Content = "Prizes to works";
            titleOfTypes.Style = titleOfTypes.FindResource("typeOfPrizeTitleInClassification") as Style;
            principalWorkPrizes.Children.Add(titleOfTypes);

            foreach (Works wk in list_of_works_with_prize_to_works)
            {
                
                // The prize name comes from each work's own PrizeIdReceived, because every work
                // here has its own item.
                Prize prize = new Prize(wk.PrizeIdReceived);

                StackPanel itemPanel = new StackPanel();
                itemPanel.Orientation = Orientation.Vertical;

                //  Creamos el control label donde irá el titulo de la obra.
                Label prize_title = new Label();
                Label prize_author = new Label();
                Label _workTitle = new Label();

                prize_title.Content = prize.Name;
                prize_title.Style = prize_title.FindResource("prizeNameInClassification") as Style;
                prize_author.Content = selectAuthorInfo(wk);
                prize_author.Style = prize_title.FindResource("authorInfoInClassification") as Style;


                itemPanel.Children.Add(prize_title);
                itemPanel.Children.Add(prize_author);

                //  Seleccionamos 1a imagen según tipo de archivo.
                Image img = new Image();
                BitmapImage btm = new BitmapImage();

                btm.BeginInit();
                btm.UriSource = new Uri(wk.getThumbnailFileName(""), UriKind.Relative);
                btm.EndInit();

                img.Stretch = Stretch.None;
                img.Source = btm;
                img.Width = btm.PixelWidth;
                img.Height = btm.PixelHeight;
                img.MouseUp += prizedImage_MouseUp;

                img.DataContext = wk;

                //  Establecemos la obra como tercer item.
                itemPanel.Children.Add(img);

                _workTitle.Style = _workTitle.FindResource("workTitleInClassification") as Style;
                _workTitle.Content = wk.Title;
                itemPanel.Children.Add(_workTitle);

                Border bord = new Border();
                bord.BorderThickness = new Thickness(0);
                bord.BorderBrush = Brushes.Red;
                bord.Child = itemPanel;

                //  Añadimos el item.
                principalWorkPrizes.Children.Add(bord);


            }

            container.Children.Add(principalWorkPrizes);
            
        }

        /// <summary>
        /// Fires when the pointer leaves a section-prize row, including when the pointer moves into
        /// the other-works panel's area outside the row.
        /// </summary>
        private void groupOfWorks_MouseLeave(object sender, MouseEventArgs e)
        {
            cleanOtherImagesNotPrizedOfAutor(ref otherImagesOfAuthor);
        }

        private void prizedImage_MouseUp(object sender, MouseButtonEventArgs e)
        {
            Image img = (Image)sender;
            Works wk = (Works)img.DataContext;

            // A thumbnail whose DataContext is null raises no event.
            if(wk != null)
            {
                onPrizeImageClicked(wk);
            }

        }






    }


}
