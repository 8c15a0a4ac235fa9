#!/bin/bash
# End-to-end tests: starts the site as the README does and uses it over HTTP with curl, as a browser would.
cd "$(dirname "$0")/.."
./start > /tmp/blogmvcapp-site.log 2>&1 &
site=$!
dir=$(mktemp -d)
trap 'kill $site; rm -r $dir' EXIT
u=http://127.0.0.1:8080
while kill -0 $site && ! curl -sf $u/Account/Login > /dev/null; do sleep 2; done
run=$(date +%s%N)
printf '\xff\xd8\xff\xe0JFIF' > $dir/a.jpg
cp $dir/a.jpg $dir/a.png
passed=0 failed=0

# result NAME: counts the status of the command before it
result() { if [ $? = 0 ]; then passed=$((passed + 1)); else failed=$((failed + 1)); echo "FAIL: $1"; fi; }
get() { curl -s -L -b $dir/jar -c $dir/jar "$u$1" "${@:2}"; }
# send PATH CURL-ARGS...: posts the form of the page at PATH with its anti-forgery token
send() { get "$1" -F "__RequestVerificationToken=$(get "$1" | grep -o 'Token" type="hidden" value="[^"]*' | cut -d'"' -f5)" "${@:2}"; }
# post PATH TITLE CATEGORY CURL-ARGS...: sends the post form at PATH with English title TITLE and Turkish title "TITLE tr"
post() { send $1 --form-string "Baslik=$2 tr" --form-string "BaslikEn=$2" --form-string "Aciklama=Açıklama" --form-string "AciklamaEn=Description" \
    --form-string "İcerik=<b>İçerik $2</b>" --form-string "İcerikEn=<b>Content $2</b>" -F CategoryId=$3 "${@:4}"; }

get /Blog/Create | grep -q 'name="password"'; result "Create without signing in leads to the login page"
get /Account/Login -d userName=admin -d password=wrong | grep -q 'Kullanıcı adı veya şifre hatalı'; result "a wrong password is refused"
get "/Account/Login?ReturnUrl=%2fBlog%2fCreate" -d userName=admin -d password=blog123 | grep -q 'name="BlogResim"'; result "signing in goes back to Create"

post /Blog/Create "A$run" 1 -F BlogResim=@$dir/a.jpg | grep -A2 ">A$run<" | grep -q 'Yazılım'; result "a post with a .jpg is on the home page with its category"
post /Blog/Create "B$run" 1 -F BlogResim=@$dir/a.png | grep -q 'Dosya formatı .jpg .jpeg veya .gif olabilir.'; result "a .png is refused"
post /Blog/Create "C$run" 1 | grep -q 'Dosya se&#231;iniz.'; result "a post without a picture asks for one"
send /Blog/Create --form-string "AciklamaEn=x" --form-string "İcerikEn=x" -F CategoryId=1 -F BlogResim=@$dir/a.jpg | grep -q 'Form modeli ge&#231;ersiz'; result "a post with no title is refused"

post /Blog/Create "D$run" 2 -F BlogResim=@$dir/a.jpg > /dev/null
get /Blog/Tr | grep -q ">A$run tr<"; result "Tr shows the Turkish title"
page=$(get /Blog/List/1); grep -q ">A$run<" <<< "$page" && ! grep -q ">D$run<" <<< "$page"; result "List shows its category's posts alone"
page=$(get /Blog/ListTr/2); grep -q ">D$run tr<" <<< "$page" && ! grep -q ">A$run tr<" <<< "$page"; result "ListTr shows its category's posts alone"
id=$(get / | sed -n "s|.*Details/\([0-9]*\)\">A$run<.*|\1|p")
page=$(get /Blog/Details/$id); grep -q "<b>Content A$run</b>" <<< "$page" && grep -q 'Yazılım' <<< "$page" &&
    picture=$(grep -o '/Content/Upload/[^"]*' <<< "$page") && get $picture -f > /dev/null; result "Details shows the content, category and picture"
page=$(get /Blog/DetailsTr/$id); grep -q "<b>İçerik A$run</b>" <<< "$page" && grep -q 'Yazılım' <<< "$page"; result "DetailsTr shows the Turkish content and category"
get /Blog/Details/0 | grep -q 'Page not found' && get /Blog/Details | grep -q 'Page not found'; result "Details of an unknown or no id is not found"

curl -sL $u/Blog/Edit/$id | grep -q 'name="password"'; result "Edit without signing in leads to the login page"
post /Blog/Edit/$id "E$run" 1 -F OnayAlani=true | grep -q "<h1>E$run</h1>"; result "an edit without a picture leads to the post with its new title"
get /Blog/Edit/$id | grep -q 'checked="checked"'; result "OnayAlani is kept"
post /Blog/Edit/$id "F$run" 1 -F BlogResim=@$dir/a.jpg | grep -q "Details/$id\">F$run<" && ! get /Blog/Details/$id | grep -q $picture
result "an edit with a .jpg replaces the picture and leads to the home page"
! send /Blog/Delete/$id | grep -q ">F$run<" && get /Blog/Details/$id | grep -q 'Page not found'; result "a deleted post is gone"

echo "$passed passed, $failed failed"
[ $failed = 0 ]
